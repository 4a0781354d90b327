/*
 * Plain data for one animal entry in the creation window: identity, sort order, name, price and
 * currency, lifetime and bonus texts, icons and unlock level.
 */
using UnityEngine;

public class AnimalDTO : UIContainerInitData
{
    public int Sid { get; set;  }
    public int Order { get; set;  }
    public string Name { get; set;  }
    public int Currency { get; set;  }
    public int Price { get; set;  }
    public string LifeTime { get; set;  }
    public string BonusTime { get; set;  }
    public int BonusItemSid { get; set;  }
    public Sprite BonusItemIco { get; set;  }
    public string BonusName { get; set;  }
    public Sprite Ico;
    public int RequiredLevel { get; set; }
}
