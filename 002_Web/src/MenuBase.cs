/*
 * Base menu component whose virtual Close does nothing and whose IsDisaposable defaults to true.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour
{

  public virtual void Close()
  {

  }

  public virtual bool IsDisaposable()
  {
    return true;
  }
}
