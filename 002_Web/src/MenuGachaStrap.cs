/*
 * Builds a swinging rope from a prefab by walking its chain of first children. Each link is hinged
 * to the link above, and the Handle link gets a drag controller. A second walk finds a Bell node
 * and hinges its two halves to the link holding it.
 */
using UnityEngine;

public class MenuGachaStrap
{
    public MenuGachaStrap(Transform parent)
    {
        object_ = null;
        parent_ = parent;
    }

	public MenuTargetJointController Controller
	{
		get { return controller_; }
	}
    # region public method
    /// <summary>
    /// Calling Setup again destroys the previous rope before building the new one.
    /// </summary>
    public void Setup(GameObject origin)
    {
        if (object_ != null)
        {
            object_.DestroyObject();
            object_ = null;
        }

		RectTransform rectTransform = origin.transform as RectTransform;
        object_ = new MenuInstantiateObject(parent_, origin, "GachaRope", rectTransform.sizeDelta);

        Rigidbody2D parentRigidbody = null;
        float num = 1.0f;
        // The first link swings ±30 degrees and has no parent body; after that link k swings
        // ±min(k, 6), for example ±1, ±2 and so on until it stays at ±6.
        Vector2 range = new Vector2(-30.0f, 30.0f);
        Transform root = object_.GetObject().transform;
		// The collider is looked up before root starts descending, so it must sit directly under
		// the rope's top object.
		RectTransform collider = root.Find("ColliderControlArea") as RectTransform;
		// Only child 0 is followed at each level, and the walk ends at the first node with no
		// children.
		while (root.childCount > 0)
        {
            Transform child = root.GetChild(0);
            GameObject childObj = child.gameObject;
            MenuHingeJointComponent hinge = childObj.AddComponent<MenuHingeJointComponent>();
            hinge.Setup(
                parentRigidbody, 
                true, 
                range);
            hinge.Rigidbody.gravityScale = 2.5f;

			if (child.name.CompareTo("Handle") == 0)
			{
				// root is the Handle's parent here, so ColliderHandle must be the Handle's
				// sibling; controller_ stays unset when no link is named Handle.
				GameObject colliderHandle = root.Find("ColliderHandle").gameObject;
				controller_ = colliderHandle.AddComponent<MenuTargetJointController>();
				controller_.Initialize(childObj, collider);
				// The handle pulls harder than the other links, which use 2.5.
				hinge.Rigidbody.gravityScale = 8.0f;
			}

            parentRigidbody = hinge.Rigidbody;

            range = new Vector2(-num, num);
            num = Mathf.Min(num + 1.0f, 6.0f);
            root = child;
        }

        root = object_.GetObject().transform;
        // This walks down the same first-child chain and stops at the first node whose second
        // child is named Bell.
        while (root.childCount > 0)
        {
            if (root.childCount > 1)
            {
                Transform bell = root.GetChild(1);
                if (bell.name.CompareTo("Bell") == 0)
                {
                    MenuHingeJointComponent hinge = root.GetComponent<MenuHingeJointComponent>();
                    SetupBellHinge(hinge.Rigidbody, bell);
                    break;
                }
            }

            root = root.GetChild(0);
        }
    }
    # endregion

    # region private method
    /// <summary>
    /// Both halves hang from the same body, swing ±15 degrees and get matching angular drag.
    /// </summary>
    private void SetupBellHinge(Rigidbody2D rigidbody, Transform root)
    {
        Transform left   = root.Find("Bell00");
        Transform right  = root.Find("Bell01");
        MenuHingeJointComponent leftHinge  = left.gameObject.AddComponent<MenuHingeJointComponent>();
        MenuHingeJointComponent rightHinge = right.gameObject.AddComponent<MenuHingeJointComponent>();
        leftHinge.Setup(rigidbody, true, new Vector2(-15.0f, 15.0f));
        rightHinge.Setup(rigidbody, true, new Vector2(-15.0f, 15.0f));
        leftHinge.Rigidbody.angularDrag = 0.12f;
        rightHinge.Rigidbody.angularDrag = 0.12f;
    }
    # endregion

    private Transform parent_;
    private MenuInstantiateObject object_;
	private MenuTargetJointController controller_;
}
