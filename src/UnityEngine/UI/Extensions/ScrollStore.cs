using UnityEngine;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions
{
    public class ScrollStore : MonoBehaviour
    {
        private GameObject _actualButton;
        private GameObject _lastButton;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
