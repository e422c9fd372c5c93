/*
 * Pairs a UI Text with per-language styling records. TextLanguageSettings gives the generic base
 * class Text as the driven component and TextLanguageSetting as the record. Setting reads up to
 * fourteen styling values from the Text, SetObject writes them back, and Equals compares them so
 * the base class can check whether the live Text still matches a stored language. The text content
 * itself is not part of the record. The material is handled separately: a material named Default
 * UI Material is never captured, and a record without a material leaves the Text's current
 * material alone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Language.Components
{

    /// <summary>
    /// RequireComponent keeps a Text on the object for the base Start lookup.
    /// </summary>
    [RequireComponent(typeof(Text))]
    [AddComponentMenu("MultiLanguageTools/Text")]
    public class TextLanguageSettings : AComponentsLanguageSettings<Text, TextLanguageSetting> {


    }

    [System.Serializable]
    public class TextLanguageSetting : AComponentLanguageSetting<Text>
    {
        [SerializeField]
        public Color color;

        [SerializeField]
        public bool raycastTarget;

        [SerializeField]
        public Font font;

        [SerializeField]
        public int fontSize;

        [SerializeField]
        public FontStyle fontStyle;

        /// <summary>
        /// Null when nothing has been captured, for example when the Text had no material or only
        /// the default UI material.
        /// </summary>
        [SerializeField]
        public Material material;

        [SerializeField]
        public bool bestFit;

        /// <summary>
        /// minSize and maxSize mirror the best-fit size limits, which the Text uses only when
        /// bestFit is true.
        /// </summary>
        [SerializeField]
        public int minSize;

        [SerializeField]
        public int maxSize;

        [SerializeField]
        public bool richText;

        /// <summary>
        /// Unlike the other fields this one is not public, but SerializeField still serializes it
        /// and MemberwiseClone in the base Clone still copies it.
        /// </summary>
        [SerializeField]
        TextAnchor textAnchor;

        /// <summary>
        /// Holds the Text's horizontalOverflow, and verticalWrapMode below holds verticalOverflow.
        /// </summary>
        [SerializeField]
        public HorizontalWrapMode horizontalWrapMode;

        [SerializeField]
        public VerticalWrapMode verticalWrapMode;

        [SerializeField]
        public float lineSpacing;


        public override void Setting(Text obj)
        {
            font = obj.font;
            fontSize = obj.fontSize;
            fontStyle = obj.fontStyle;
            bestFit = obj.resizeTextForBestFit;
            minSize = obj.resizeTextMinSize;
            maxSize = obj.resizeTextMaxSize;
            richText = obj.supportRichText;
            horizontalWrapMode = obj.horizontalOverflow;
            verticalWrapMode = obj.verticalOverflow;
            lineSpacing = obj.lineSpacing;
            textAnchor = obj.alignment;
            color = obj.color;
            // A material named Default UI Material is skipped and the field keeps its previous
            // value, which is null on a new record. SetObject therefore never forces that material
            // onto a language.
            if (obj.material != null && obj.material.name != "Default UI Material" )
            {
                material = obj.material;
            }
            raycastTarget = obj.raycastTarget;
        }

        public override void SetObject(ref Text obj)
        {
            obj.font = font;
            obj.fontSize = fontSize;
            obj.fontStyle = fontStyle;
            obj.resizeTextForBestFit = bestFit;
            obj.resizeTextMinSize = minSize;
            obj.resizeTextMaxSize = maxSize;
            obj.supportRichText = richText;
            obj.horizontalOverflow = horizontalWrapMode;
            obj.verticalOverflow = verticalWrapMode;
            obj.lineSpacing = lineSpacing;
            obj.alignment = textAnchor;
            obj.color = color;
            // A null material means none was captured, so the Text keeps the material it currently
            // has.
            if (material != null) {
                obj.material = material;
            }            
            obj.raycastTarget = raycastTarget;
        }

        /// <summary>
        /// Fields are compared in the order they are captured, and the first difference returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The type check is exact, so subclasses never compare equal.
            if (obj.GetType() != typeof(TextLanguageSetting))
            {
                return false;
            }
            TextLanguageSetting textLanguageSetting = (TextLanguageSetting)obj;

            if (textLanguageSetting.font != font)
            {
                return false;
            }
            if (textLanguageSetting.fontSize != fontSize)
            {
                return false;
            }

            if (textLanguageSetting.fontStyle != fontStyle)
            {
                return false;
            }

            if (textLanguageSetting.bestFit != bestFit)
            {
                return false;
            }

            if (textLanguageSetting.minSize != minSize)
            {
                return false;
            }

            if (textLanguageSetting.maxSize != maxSize)
            {
                return false;
            }

            if (textLanguageSetting.richText != richText)
            {
                return false;
            }

            if (textLanguageSetting.horizontalWrapMode != horizontalWrapMode)
            {
                return false;
            }

            if (textLanguageSetting.verticalWrapMode != verticalWrapMode)
            {
                return false;
            }

            if (textLanguageSetting.lineSpacing != lineSpacing)
            {
                // lineSpacing is a float compared exactly, so a value that differs only by
                // rounding counts as different.
                return false;
            }

            if (textLanguageSetting.textAnchor != textAnchor)
            {
                return false;
            }

            if (textLanguageSetting.color != color)
            {
                return false;
            }

            if (textLanguageSetting.raycastTarget != raycastTarget)
            {
                return false;
            }

            // Materials are compared only when both records hold one. If either is null, the
            // material does not affect the result.
            if (textLanguageSetting.material != null && material != null )
            {
                // When the other record holds the default UI material, this record differs only if
                // its own material is not the default one.
                if (textLanguageSetting.material.name == "Default UI Material")
                {
                    if (material != null && material.name != "Default UI Material")
                    {
                        return false;
                    }
                }
                else {
                    // In every other case both records must reference the same material object.
                    if (textLanguageSetting.material != material) {
                        return false;
                    }
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
