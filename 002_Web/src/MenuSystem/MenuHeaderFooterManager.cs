// The game names the menu system's classes without the namespace.
global using MenuSystem;
namespace MenuSystem
{
    using UnityEngine;
    using starling;

    using UnityEngine.UI;


    /// <summary>
    /// Sits on the header/footer root and holds both managers and the shared tap guard; IsActive
    /// reflects the last SetActive call, and the managers' navigation callbacks refuse to act while
    /// it is false.
    /// </summary>
    public class MenuHeaderFooter : MonoBehaviour
    {
        public MenuHeaderFooter()
        {
        }

        public MenuHeaderManager Header
        {
            get { return header_; }
        }        
        
        public MenuFooterManager Footer
        {
            get { return footer_; }
        }

        public GameObject TapGuard { get; private set; }

        public void Setup(GameObject tap, MenuHeaderManager header, MenuFooterManager footer)
        {
            this.TapGuard = tap;

            this.header_ = header;
            this.footer_ = footer;
        }

        /// <summary>
        /// Header and footer animate together; hiding also switches off the tap guard, while
        /// showing leaves it as it is.
        /// </summary>
        public void SetActive(bool isActive)
        {
            if (isActive)
            {
                header_.Animator.In();
                footer_.Animator.In();
            }

            else
            {
                header_.Animator.Out();
                footer_.Animator.Out();

                this.TapGuard.SetActive(false);
            }

            isActive_ = isActive;
        }

        public bool IsActive
        {
            get { return isActive_; }
        }

        public void SetCurrentScene(MenuManager.Scene sceneId)
        {
            footer_.SetCurrentScene(sceneId);
        }

        private MenuHeaderManager header_;
        private MenuFooterManager footer_;
        /// <summary>
        /// False until the first SetActive call.
        /// </summary>
        bool isActive_;
    }

    public class MenuHeaderFooterManager
    {
        /// <summary>
        /// Builds HeaderFooterPref, then the TapGuard panel, then HeaderControl and FooterControl
        /// with their prefab instances. Each manager's Awake runs as the manager is added and looks
        /// up its Header or Footer child and a TapGuard sibling, so those objects are created
        /// before AddComponent.
        /// </summary>
        public MenuHeaderFooterManager(Transform parent)
        {
            RectTransform objectRectTrans;

            GameObject menuPanelPref = new GameObject("HeaderFooterPref");
            objectRectTrans = menuPanelPref.AddComponent<RectTransform>();
            objectRectTrans.SetParent(parent);
            objectRectTrans.localPosition = new Vector3(0, 0, 0);
            objectRectTrans.localScale = new Vector3(1, 1, 1);

            // Its own Canvas and GraphicRaycaster let the header and footer buttons and the tap
            // guard receive UI clicks.
            Canvas canvas = menuPanelPref.AddComponent<Canvas>();
            GraphicRaycaster raycaster = menuPanelPref.AddComponent<GraphicRaycaster>();


            // Screen-sized at construction, fully transparent and inactive at first; it blocks
            // input only after SetTapGuard turns it on.
            objPanel_ = new MenuPanelObject(menuPanelPref.transform, "TapGuard", new Vector3(0, 0, 0), new Vector2(Screen.width, Screen.height), new Color(0, 0, 0, 0));
            objPanel_.Object.SetActive(false);

            GameObject menuHeaderFooterRoot = new GameObject("HeaderControl");
            objectRectTrans = menuHeaderFooterRoot.AddComponent<RectTransform>();
            objectRectTrans.SetParent(menuPanelPref.transform);
            objectRectTrans.localPosition = new Vector3(0, 0, 0);
            objectRectTrans.localScale = new Vector3(1, 1, 1);

            GameObject menuHeaderFooterRoot2 = new GameObject("FooterControl");
            objectRectTrans = menuHeaderFooterRoot2.AddComponent<RectTransform>();
            objectRectTrans.SetParent(menuPanelPref.transform);
            objectRectTrans.localPosition = new Vector3(0, 0, 0);
            objectRectTrans.localScale = new Vector3(1, 1, 1);

            this.objHeader_ = MenuInstantiateObject.Instantiate(menuHeaderFooterRoot.transform, this.cacheHeader_.I, "Header");
            this.objFooter_ = MenuInstantiateObject.Instantiate(menuHeaderFooterRoot2.transform, this.cacheFooter_.I, "Footer");

            MenuHeaderManager header = menuHeaderFooterRoot.AddComponent<MenuHeaderManager>();
            MenuFooterManager footer = menuHeaderFooterRoot2.AddComponent<MenuFooterManager>();

            // Setup hands the tap guard and both managers to the container component that the rest
            // of the menu reaches through HeaderFooter.
            this.HeaderFooter = menuPanelPref.AddComponent<MenuHeaderFooter>();
            this.HeaderFooter.Setup(this.objPanel_.Object, header, footer);
        }

        public MenuHeaderFooter HeaderFooter { get; private set; }

        MenuPanelObject objPanel_;

        GameObject objHeader_;
        GameObject objFooter_;

        starling.CachedGameObject cacheHeader_ = new starling.CachedGameObject("UI/Header/Header");
        starling.CachedGameObject cacheFooter_ = new starling.CachedGameObject("UI/Footer/UiFooter");
    }
}
