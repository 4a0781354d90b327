/*
 * Donate bear variant: Initialize builds a DonateBearLogic from the shared managers and registers
 * it with the observer, which also relays its BearDie event, before PostConstruct reads
 * _bearLogic.
 */
using GameDataModel;

namespace Bears
{
    public class DonateBear : Bear
    {
        public DonateBear() { }

        public override void Initialize(int orderInHut, int hutSid, BearData data = null)
        {
            this.hutSid = hutSid;
            DonateBearLogic logic = new DonateBearLogic(
                data,
                orderInHut,
                UserManager.instance,
                UnixTime.instance,
                WorldManager.instance,
                this);

            BearMechanicsObserver.Instance.SubscribeDonateBearLogic(logic);
            _bearLogic = logic;

            PostConstruct();
        }
    }
}
