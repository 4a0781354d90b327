/*
 * A hero model that raises OnClick with true whenever Clicked is called.
 */
using System;

public class HeroModel : Personages.PersonageModel {

    public event Action<bool> OnClick = (a) => {
    }; 

    public HeroModel() {
    }

    public override void Clicked() {
        OnClick(true);
    }
}
