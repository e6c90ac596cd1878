/*
 * Sailing screen that passes its show arguments to the normal sailing view and tells the incident
 * manager whenever the screen is shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sail : BaseUI
{
    [SerializeField]
    NormalSailing m_NormalSailing;

    [SerializeField]
    WeahterController m_WeahterController;

    SailIncidentViewCreator m_SailIncidentViewCreator;

    #region Normal Sailing Vairables
    public NormalSailing NormalSailing { get { return m_NormalSailing; } }
    public WeahterController WeahterController { get { return m_WeahterController; } }

    /// <summary>
    /// Looks up the incident view creator on this object on first use and keeps it. It stays null
    /// if the object has no such component.
    /// </summary>
    public SailIncidentViewCreator SailIncidentViewCreator
    {
        get
        {
            if (m_SailIncidentViewCreator == null)
            {
                m_SailIncidentViewCreator = GetComponent<SailIncidentViewCreator>();
            }
            else
            {
                return m_SailIncidentViewCreator;
            }
            return m_SailIncidentViewCreator;
        }
    }



    #endregion

    protected override void BeforeShowUI(params object[] args)
    {
        m_NormalSailing.ShowUI(args);

        SailingIncidentManager.Instance.SailUIShow();
    }

    protected override void BeforeHideUI(params object[] args)
    {
        base.BeforeHideUI(args);

        SailingIncidentManager.Instance.SailUIHide();
    }
}
