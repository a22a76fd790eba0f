/*
 * Keeps one shared UI camera and converts positions between it and the gameplay camera held by a
 * CameraFollower. Both conversions go through screen space: one camera projects a point to pixels,
 * the pixels become fractions of the screen, and the point is placed at the same fractions across
 * the other camera's visible rectangle. The UI camera also switches its clear flags when MainPanel
 * reports a UI mode change, subscribing in Start and unsubscribing in OnDestroy.
 */
namespace BraleVex.UI
{
    using UnityEngine;

    public class UICamera : MonoBehaviour
    {
        public static UICamera mInstance;
        public static UICamera instance { get { return mInstance; } }

        private Camera mNonUICamera;
        private Camera mUICamera;

        private void Awake()
        {
            // The first instance to wake becomes the shared one; a later copy destroys its own
            // GameObject and returns before reading its Camera.
            if (mInstance == null)
                mInstance = this;
            else if (mInstance != this)
            {
                Destroy(gameObject);
                return;
            }
            mUICamera = GetComponent<Camera>();
        }

        private void Start()
        {
            MainPanel.onUIModeChanged += onUIModeChanged;
            mUICamera.clearFlags = CameraClearFlags.SolidColor;
        }

        void OnDestroy()
        {
            MainPanel.onUIModeChanged -= onUIModeChanged;
        }

        void onUIModeChanged(int pMode)
        {
            // Mode 0 clears to a solid colour, while any other mode clears nothing, so the UI
            // camera draws over what is already rendered.
            if (pMode == 0)
            {
                mUICamera.clearFlags = CameraClearFlags.SolidColor;
            }
            else
            {
                mUICamera.clearFlags = CameraClearFlags.Nothing;
            }
        }

        /// <summary>
        /// Finds the gameplay camera once and caches it. The conversion methods read it without
        /// checking again, so a CameraFollower must be in the scene.
        /// </summary>
        public void GetNonUICamera()
        {
            if (mNonUICamera == null)
            {
                CameraFollower rLookAt = FindObjectOfType<CameraFollower>();
                if (rLookAt != null)
                {
                    mNonUICamera = rLookAt.viewCamera;
                }
            }
        }

        public Vector3 GetCorrespondedPositionInNonUICamera(RectTransform pUIObject)
        {
            if (mNonUICamera == null)
            {
                GetNonUICamera();
            }
            Vector2 screenPosition = mUICamera.WorldToScreenPoint(pUIObject.position);
            float screenFractionX = screenPosition.x / Screen.width;
            float screenFractionY = screenPosition.y / Screen.height;
            // An orthographic camera sees 2 × orthographicSize units vertically and that times
            // aspect horizontally, so size 5 and aspect 1.6 give a 16 by 10 view.
            float viewSizeY = mNonUICamera.orthographicSize * 2;
            float viewSizeX = viewSizeY * mNonUICamera.aspect;
            Vector2 viewSize = new Vector2(viewSizeX, viewSizeY);

            Vector2 cameraPosition = mNonUICamera.transform.position;
            // Starts from the view's bottom-left corner and steps by the screen fractions. With
            // the camera at (0,0), the 16 by 10 view and fractions (0.5, 0.25), the result is
            // (-8+8, -5+2.5) = (0, -2.5), and z comes back as 0.
            cameraPosition.x -= viewSize.x / 2;
            cameraPosition.y -= viewSize.y / 2;
            float addX = viewSize.x * screenFractionX;
            float addY = viewSize.y * screenFractionY;
            cameraPosition.x += addX;
            cameraPosition.y += addY;
            return cameraPosition;
        }

        internal Vector3 GetCorrespondedPositionInUICamera(Vector3 pWorldPosition)
        {
            if (mNonUICamera == null)
            {
                GetNonUICamera();
            }
            Vector2 screenPosition = mNonUICamera.WorldToScreenPoint(pWorldPosition);
            float screenFractionX = screenPosition.x / Screen.width;
            float screenFractionY = screenPosition.y / Screen.height;
            // This is the same mapping in reverse, with the UI camera's width and height taken
            // from UIHelper.getCameraSize.
            Vector2 viewSize = ralderix.UIHelper.getCameraSize(mUICamera);

            Vector2 cameraPosition = mUICamera.transform.position;
            cameraPosition.x -= viewSize.x / 2;
            cameraPosition.y -= viewSize.y / 2;
            float addX = viewSize.x * screenFractionX;
            float addY = viewSize.y * screenFractionY;
            cameraPosition.x += addX;
            cameraPosition.y += addY;

            return cameraPosition;
        }
    }
}
