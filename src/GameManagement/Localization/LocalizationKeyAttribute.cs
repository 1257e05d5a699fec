using UnityEngine;

namespace Belmera.Common.Localization
{
    public class LocalizationKeyAttribute : PropertyAttribute
    {
    }
}
