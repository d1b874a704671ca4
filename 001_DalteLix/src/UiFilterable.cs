/*
 * Gives filterable UI a shared static registry. Each UiFilterable adds itself on Awake and removes
 * itself on destroy. Its visibility is the GameObject's own active flag, which show and hide
 * toggle.
 */
using System.Collections.Generic;
using UnityEngine;

public interface iUiFilterable
{
    static public List<iUiFilterable> list = new List<iUiFilterable>();
    bool isVisible();
    void show();

    void hide();
}
public class UiFilterable : MonoBehaviour, iUiFilterable
{
    private void Awake()
    {
        iUiFilterable.list.Add(this);
    }

    private void OnDestroy()
    {
        iUiFilterable.list.Remove(this);
    }

    public void hide()
    {
        this.gameObject.SetActive(false);
    }

    public bool isVisible()
    {
        return this.gameObject.activeSelf;
    }

    public void show()
    {
        this.gameObject.SetActive(true);
    }
}
