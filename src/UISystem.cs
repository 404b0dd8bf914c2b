/*
 * Settings panel. reset reads the current role display, audio, camera, quality and power values
 * from SceneRoleManager, AudioMng, SceneMng, QualitySettings and AccountStore into the widgets.
 * Each handler writes its change back through AccountStore as the user toggles it, and hide makes
 * one more AccountStore call after the panel closes.
 */
using System;
using App.Codecs;
using App.Display;
using Game;
using StringResources;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UISystem")]
public class UISystem : IBaseUI<UISystem>
{
    public UISlider m_roleShowCount;
    public UILabel m_roleShowCountLabel;
    public UICheckbox m_showRoleName;
    public UICheckbox m_showRolePet;
    public UICheckbox m_BG;
    public UICheckbox m_SE;
    public UICheckbox m_cameraFree;
    public UICheckbox m_camera30;
    public UICheckbox m_camera45;
    public UICheckbox m_qualityHigh;
    public UICheckbox m_qualityMiddle;
    public UICheckbox m_qualityLow;
    public UICheckbox m_lessPowerMode;

    private void Start()
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
    }

    private void onChangeRoleShowCount(float value)
    {
        // Maps the 0–1 slider onto the Min..Mid role limits; with limits of 10 and 30, a value of
        // 0.5 gives 10 + round(0.5 × 20) = 20. The label then shows maxFullRoles as
        // SceneRoleManager reports it after the call.
        Singleton<AccountStore>.Instance.A(SceneRoleManager.MinRoleLimit + Mathf.RoundToInt(value * (SceneRoleManager.MidRoleLimit - SceneRoleManager.MinRoleLimit)), false);
        this.m_roleShowCountLabel.text = Singleton<SceneRoleManager>.Instance.maxFullRoles.ToString();
    }

    private void onCheckBG(bool isChecked)
    {
        Singleton<AccountStore>.Instance.B(isChecked, false);
    }

    private void onCheckCamera30(bool isChecked)
    {
        // The camera handlers act only when their box becomes checked, so unchecking sends
        // nothing. Their values 0, 30 and 45 are the ones reset compares m_cameraPitchSetting
        // against.
        if (isChecked)
        {
            Singleton<AccountStore>.Instance.a(30, false);
        }
    }

    private void onCheckCamera45(bool isChecked)
    {
        if (isChecked)
        {
            Singleton<AccountStore>.Instance.a(45, false);
        }
    }

    private void onCheckCameraFree(bool isChecked)
    {
        if (isChecked)
        {
            Singleton<AccountStore>.Instance.a(0, false);
        }
    }

    private void onCheckLessPowerMode(bool isChecked)
    {
        // The flag is stored before SceneMng.updateLessPowerMode runs; reset reads the same tg
        // field back into the checkbox.
        Singleton<AccountStore>.Instance.tg = isChecked;
        MonoSingleton<SceneMng>.Instance.updateLessPowerMode();
    }

    private void onCheckQualityHigh(bool isChecked)
    {
        if (isChecked)
        {
            // Levels 3, 2 and 1 match the QualitySettings.GetQualityLevel values that reset uses
            // to tick the high, middle and low boxes.
            Singleton<AccountStore>.Instance.B(3, false);
        }
    }

    private void onCheckQualityLow(bool isChecked)
    {
        if (isChecked)
        {
            Singleton<AccountStore>.Instance.B(1, false);
        }
    }

    private void onCheckQualityMiddle(bool isChecked)
    {
        if (isChecked)
        {
            Singleton<AccountStore>.Instance.B(2, false);
        }
    }

    private void onCheckShowRoleName(bool isChecked)
    {
        Singleton<AccountStore>.Instance.A(isChecked, false);
    }

    private void onCheckShowRolePet(bool isChecked)
    {
        Singleton<AccountStore>.Instance.a(isChecked, false);
    }

    private void onCheckSE(bool isChecked)
    {
        Singleton<AccountStore>.Instance.b(isChecked, false);
    }

    private void onClose()
    {
        this.hide(new object[0]);
    }

    private void onReturnLogin()
    {
        MonoSingleton<PlatformMng>.Instance.LoginOut();
    }

    public override void reset(params object[] args)
    {
        // The slider's child label shows the allowed range built from the two limits.
        this.m_roleShowCount.GetComponentInChildren<UILabel>().text = string.Format(StringTable.GD(), SceneRoleManager.MinRoleLimit, SceneRoleManager.MidRoleLimit);
        // Inverse of onChangeRoleShowCount: with limits of 10 and 30 and 20 full roles, (20 - 10)
        // / 20 puts the slider at 0.5. The float casts avoid integer division.
        this.m_roleShowCount.sliderValue = ((float)(Singleton<SceneRoleManager>.Instance.maxFullRoles - SceneRoleManager.MinRoleLimit)) / ((float)(SceneRoleManager.MidRoleLimit - SceneRoleManager.MinRoleLimit));
        this.m_roleShowCountLabel.text = Singleton<SceneRoleManager>.Instance.maxFullRoles.ToString();
        this.m_showRoleName.setChecked(Singleton<SceneRoleManager>.Instance.ShowRoleName, false);
        this.m_showRolePet.setChecked(Singleton<SceneRoleManager>.Instance.keepCompanions, false);
        this.m_BG.setChecked(MonoSingleton<AudioMng>.Instance.m_enableBG, false);
        this.m_SE.setChecked(MonoSingleton<AudioMng>.Instance.m_enableSE, false);
        // Each box is ticked only when the stored value equals its own option, so at most one
        // camera box and one quality box start checked.
        this.m_cameraFree.setChecked(MonoSingleton<SceneMng>.Instance.m_cameraPitchSetting == 0, false);
        this.m_camera30.setChecked(MonoSingleton<SceneMng>.Instance.m_cameraPitchSetting == 30, false);
        this.m_camera45.setChecked(MonoSingleton<SceneMng>.Instance.m_cameraPitchSetting == 45, false);
        this.m_qualityHigh.setChecked(QualitySettings.GetQualityLevel() == 3, false);
        this.m_qualityMiddle.setChecked(QualitySettings.GetQualityLevel() == 2, false);
        this.m_qualityLow.setChecked(QualitySettings.GetQualityLevel() == 1, false);
        this.m_lessPowerMode.setChecked(Singleton<AccountStore>.Instance.tg, false);
    }

    public override void hide(params object[] args)
    {
        base.hide(args);
        // Every AccountStore call in the handlers passes false as its last argument; the
        // parameterless B runs here, after the base hide.
        Singleton<AccountStore>.Instance.B();
    }
}
