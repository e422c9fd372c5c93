/*
 * Declares an empty MonoBehaviour that has no fields or methods.
 */
using UnityEngine;
using VELMENIX.Util;
using VELMENIX.ChallangeMatchmaking;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Social.Model;

public class UIChallengeResultController : MonoBehaviour
{
}
