/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

namespace selnoLio
{
    class Logins
    {

        public Logins()
        {

        }

    }
}
