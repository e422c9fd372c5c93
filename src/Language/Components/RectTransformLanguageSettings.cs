/*
 * Stores a snapshot of a RectTransform's layout for each language and writes it back when the
 * language changes. RectTransformLanguageSettings gives the generic base class RectTransform as
 * the driven component and RectTransformSettings as the per-language record. Setting copies seven
 * layout values out of the transform, and SetObject copies them back. Equals compares those seven
 * values so the base class can tell whether the live transform still matches a stored language.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Language.Components
{
    /// <summary>
    /// RequireComponent keeps a RectTransform on the object, so the GetComponent lookup in the base
    /// Start finds one.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("MultiLanguageTools/RectTransform")]
    public class RectTransformLanguageSettings : AComponentsLanguageSettings<RectTransform,RectTransformSettings> {


    }

    [System.Serializable]
    public class RectTransformSettings : AComponentLanguageSetting<RectTransform>
    {
        [SerializeField]
        public Vector2 anchorMin;

        [SerializeField]
        public Vector2 anchorMax;

        [SerializeField]
        public Vector2 anchoredPosition;

        [SerializeField]
        public Vector2 sizeDelta;

        [SerializeField]
        public Vector2 pivot;

        /// <summary>
        /// Rotation is kept as Euler angles in degrees. Setting converts from the quaternion and
        /// SetObject rebuilds one with Quaternion.Euler, so a stored value such as (0,0,90) is
        /// restored as a 90 degree turn about z.
        /// </summary>
        [SerializeField]
        public Vector3 localRotation;

        [SerializeField]
        public Vector3 localScale;


        public override void Setting(RectTransform obj)
        {
            anchorMin = obj.anchorMin;
            anchorMax = obj.anchorMax;
            anchoredPosition = obj.anchoredPosition;
            sizeDelta = obj.sizeDelta;
            pivot = obj.pivot;
            localRotation = obj.localRotation.eulerAngles;
            localScale = obj.localScale;
        }

        public override void SetObject(ref RectTransform obj)
        {
            obj.anchorMin = anchorMin;
            obj.anchorMax = anchorMax;
            obj.anchoredPosition = anchoredPosition;
            obj.sizeDelta = sizeDelta;
            obj.pivot = pivot;
            obj.localRotation = Quaternion.Euler(localRotation);
            obj.localScale = localScale;
        }

        /// <summary>
        /// Compares the seven layout values field by field. The base class language field is not
        /// compared, so records for different languages with the same layout are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The type check is exact, so an instance of a subclass never compares equal to this
            // one.
            if (obj.GetType() != typeof(RectTransformSettings))
            {
                return false;
            }
            RectTransformSettings rectTransformSetting = (RectTransformSettings)obj;

            if (rectTransformSetting.anchorMin != anchorMin)
            {
                return false;
            }
            if (rectTransformSetting.anchorMax != anchorMax)
            {
                return false;
            }
            if (rectTransformSetting.anchoredPosition != anchoredPosition)
            {
                return false;
            }
            if (rectTransformSetting.sizeDelta != sizeDelta)
            {
                return false;
            }
            if (rectTransformSetting.pivot != pivot)
            {
                return false;
            }
            if (rectTransformSetting.localRotation != localRotation)
            {
                return false;
            }
            if (rectTransformSetting.localScale != localScale)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

}
