/*
 * Creates an instance of the prefab as a child of this object on first access and reuses it, then
 * switches that instance on or off and can move it to the front of its sibling order. Reading the
 * Animator also triggers creation.
 */
using UnityEngine;
using UnityEngine.UI;

public class FXAttacher : MonoBehaviour
{
    public GameObject prefab;

    private GameObject mObj;
    private Animator mAnimator;

    public GameObject Obj
    {
        get
        {
            // Unity's null comparison is also true once the instance is destroyed, so a new one is
            // created.
            if (mObj == null)
            {
                this.mObj = GameObject.Instantiate(prefab, transform);
            }
            return this.mObj;
        }
    }

    public Animator Animator
    {
        get
        {
            if (mAnimator == null)
            {
                mAnimator = Obj.GetComponent<Animator>();
            }
            return mAnimator;
        }
    }

    public void Active(bool pActive,bool asFirtSibling)
    {
        if (this.Obj != null)
        {
            this.Obj.SetActive(pActive);

            if (asFirtSibling)
            {
                this.Obj.transform.SetAsFirstSibling();
            }
        }
        else
        {
            Debug.Log("There is no fx in " + gameObject.name);
        }
    }
}
