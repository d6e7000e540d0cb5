using Controllers.GameVars;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class ShopManager : MonoBehaviour
    {
        public GameMoney GameMoney { get; private set; }

        public void Initialize()
        {
            GameMoney = new GameMoney();
        }
    }
}
