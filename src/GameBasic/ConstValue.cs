/*
 * Shared constants: frame intervals in seconds, plus ready-made delegates returning fixed bools,
 * vectors and the identity rotation, so callers that need a Func can pass these instead of
 * allocating new lambdas.
 */
using UnityEngine;

namespace GameBasic
{
    public class ConstValue
    {
        #region 帧数相关
        /// <summary>
        /// Each value is one second divided by the frame rate in the name; the 24 and 30 entries
        /// are rounded, e.g. 1/30 ≈ 0.0333 is stored as 0.033.
        /// </summary>
        public const float TIME_FPS_1 = 1f;
        public const float TIME_FPS_2 = 0.5f;
        public const float TIME_FPS_5 = 0.2f;
        public const float TIME_FPS_10 = 0.1f;
        public const float TIME_FPS_16 = 0.0625f;
        public const float TIME_FPS_24 = 0.042f;
        public const float TIME_FPS_30 = 0.033f;
        #endregion
        #region 方法封装
        /// <summary>
        /// These start out as the same delegates held by BoolFunc.TRUE and BoolFunc.FALSE.
        /// </summary>
        public static System.Func<bool> TRUE = BoolFunc.TRUE;
        public static System.Func<bool> FALSE = BoolFunc.FALSE;
        public static float Zero() { return 0f; }
        public static Vector2 Zero2() { return Vector2.zero; }
        public static Vector3 Zero3() { return Vector3.zero; }
        public static System.Func<Vector2> ZERO2 = Zero2;
        /// <summary>
        /// ZERO and ONE return Vector3, while the 2-suffixed names return Vector2.
        /// </summary>
        public static System.Func<Vector3> ZERO = Zero3;
        public static System.Func<Vector2> ONE2 = () => Vector2.one;
        public static System.Func<Vector3> ONE = () => Vector3.one;
        public static System.Func<Quaternion> IDENTITY = () => Quaternion.identity;
        #endregion
    }
}
