/*
 * Declares an empty public class with no fields or methods.
 */
using UnityEngine;

namespace ImmersiveCompany
{
    public class ImmersiveUtilities
    {
    }
}
