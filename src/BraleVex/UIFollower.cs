/*
 * Keeps a separately spawned non-UI object over a UI rect, so it shows at the same screen spot
 * through another camera. OnEnable spawns the follower from the prefab once and reactivates it on
 * later enables. Init supplies both cameras and a scale, and Update does nothing until both
 * cameras are set. With one shared camera, the follower copies the UI root's world position.
 * Otherwise it maps the screen point into the other camera's view and divides its scale by the
 * ratio of camera sizes.
 */
using UnityEngine;

namespace BraleVex
{
    public class UIFollower : MonoBehaviour
    {
        protected float mScale = 1f;
        [SerializeField] private GameObject mNonUIFollowerPrefab;
        [SerializeField] private RectTransform mUIRootObject;

        protected Camera mUICamera;
        protected Camera mNonUICamera;
        protected GameObject mNonUIFollower;

        protected virtual void OnEnable()
        {
            if (mNonUIFollower == null)
            {
                // Instantiated with no parent, so it is not disabled along with this object;
                // OnDisable hides it explicitly.
                mNonUIFollower = Instantiate<GameObject>(mNonUIFollowerPrefab, null);
            }

            if (mNonUIFollower != null)
            {
                mNonUIFollower.SetActive(true);
            }

            mNonUIFollower.transform.localScale = Vector3.one * mScale;
        }

        protected void Update()
        {
            if (mUICamera != null && mNonUICamera != null)
            {
                if (mUICamera == mNonUICamera)
                {
                    mNonUIFollower.transform.position = mUIRootObject.position;
                }
                else
                {
                    mNonUIFollower.transform.position = GetCorrespondedPositionInNonUICamera();
                    mNonUIFollower.transform.localScale = Vector3.one * mScale / GetCameraSizeRatio();
                }
            }
        }

        protected void OnDisable()
        {
            if (mNonUIFollower != null)
            {
                mNonUIFollower.SetActive(false);
            }
        }

        public void Init(Camera pUICamera, Camera pNonUICamera, float pScale = 1f)
        {
            mUICamera = pUICamera;
            mNonUICamera = pNonUICamera;
            mScale = pScale;

            if (mNonUIFollower != null)
            {
                mNonUIFollower.transform.localScale = Vector3.one * mScale;
            }
        }

        /// <summary>
        /// Ratio of non-UI to UI orthographic size. Example: a UI size of 5 and a non-UI size of 10
        /// give 2, so a scale of 1 becomes 0.5.
        /// </summary>
        private float GetCameraSizeRatio()
        {
            float v1 = mUICamera.orthographicSize;
            float v2 = mNonUICamera.orthographicSize;
            var result = Mathf.Abs(v2 / v1);
            return result;
        }

        /// <summary>
        /// Maps through screen fractions, assuming the non-UI camera covers the whole screen.
        /// Example: pixel (480,270) on 1920x1080 is 25%/25%. A non-UI camera of size 5 and aspect
        /// 16/9 centred at the origin spans 17.78x10, giving (-8.89+4.44, -5+2.5) = (-4.44,-2.5).
        /// The returned z is 0.
        /// </summary>
        private Vector3 GetCorrespondedPositionInNonUICamera()
        {
            Vector2 w2s = mUICamera.WorldToScreenPoint(mUIRootObject.position);

            float percentScreenWidth = (w2s.x / Screen.width);
            float percentScreenHeight = (w2s.y / Screen.height);

            float camHeight = mNonUICamera.orthographicSize * 2f;
            float camWidth = (camHeight * mNonUICamera.aspect);

            var cameraWidthHeight = new Vector2(camWidth, camHeight);

            Vector2 p2 = (Vector2)mNonUICamera.transform.position;
            p2.x -= (cameraWidthHeight.x / 2);
            p2.y -= (cameraWidthHeight.y / 2);

            var w = cameraWidthHeight.x * percentScreenWidth;
            var h = cameraWidthHeight.y * percentScreenHeight;

            p2.x += w;
            p2.y += h;

            return p2;
        }
    }
}
