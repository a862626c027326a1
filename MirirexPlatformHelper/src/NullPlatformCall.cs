/*
 * Implements every PlatformCall request as an empty method, so a caller can hold this where no
 * native bridge is used; nothing is sent and no callback follows.
 */
using UnityEngine;

namespace Mirirex.PlatformHelper
{
    public class NullPlatformCall : PlatformCall
    {
        public NullPlatformCall()
        {
        }
        public void Init(string gameObjectName)
        {
        }

        public void LoginQQ()
        {
        }

        public void JoinQQGroup(string groupKey)
        {
        }

        public void GetQQuserInfo()
        {
        }

        public void LoginWechat()
        {
        }

        public void PayInWechat(string appid, string partnerId, string prepayId, string packageValue, string nonceStr, string timeStamp, string sign)
        {
        }

        public void ShootFilm(string guid, string password)
        {
        }
    }
}
