using IAPSystem;

namespace IAPSystem
{
    public static class RewardFactory
    {
        /// <summary>
        /// Фабрика создающая модель награды соответствующую типу покупки
        /// </summary>
        /// <param name="type">
        /// Тип покупки, от которого будет зависеть тип получаемой награды
        /// </param>
        /// <returns>Модель типа IRewardModel</returns>
        public static IRewardModel GetModel(string type)
        {
            // These cases are the strings produced by GetTypeOfIap; an empty or unknown type falls
            // through to RewardModel.
            switch (type)
            {
                case "Coins":
                case "Reals":
                    return new BankRewardModel();
                case "Promo":
                    return new ActionRewardModel();
                case "Bigsales":
                    return new BigsaleRewardModel();
                default:
                    return new RewardModel();
            }
        }
    }
}
