using System;
using System.Collections.Generic;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : GameTest
{
    int changes;
    readonly Player player;

    public InputTests()
    {
        ControllerManager.onControllerChanged = null;
        ControllerManager.onKeyboardUsed = null;
        Array.Clear(ControllerManager.joysticks);
        ControllerManager.currentInputLayout = 1;
        foreach (string flag in new[] { "listeningForKeyboard", "listeningForGamepad" })
            typeof(ControllerManager).GetField(flag, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Language.onLanguageChange = null;
        Language.languageOption = LanguageOption.English;
        new GameObject("ControllerManager").AddComponent<ControllerManager>();
        EngineLoop.Step();
        player = ReInput.players.GetPlayer(WidgetSatchelPlayer.PLAYER1);
        ControllerManager.onControllerChanged += () => changes++;
    }

    // A pad plugged in mid-game goes to player 0, the layout switches its maps, its buttons are read and it rumbles.
    [Fact]
    public void connectedPadIsAssignedReadAndRumbled()
    {
        Joystick pad = ReInput.ConnectJoystick(new Guid(GamepadGuid.XBOX_ONE_CONTROLLER));
        Assert.Same(pad, ControllerManager.joysticks[0]);
        Assert.Equal(1, changes);

        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.SHUTTLE);
        Player.ControllerHelper.MapHelper maps = player.controllers.maps;
        Assert.True(maps.IsEnabled(ControllerType.Joystick, 0, WidgetSatchelInputLayout.Joystick.SHUTTLE));
        Assert.True(maps.IsEnabled(ControllerType.Keyboard, 0, WidgetSatchelInputLayout.Keyboard.SHUTTLE));
        Assert.False(maps.IsEnabled(ControllerType.Keyboard, 0, WidgetSatchelInputLayout.Keyboard.MENU));

        player.SetButton(WidgetSatchelAction.SHUTTLE_ACTION_1, true, pad);
        player.SetAxis(WidgetSatchelAction.SHUTTLE_HORIZONTAL, -0.5f, pad);
        EngineLoop.Step();
        Assert.True(ControllerManager.getButtonDown(WidgetSatchelAction.SHUTTLE_ACTION_1));
        Assert.Equal(-0.5f, ControllerManager.getAxis(WidgetSatchelAction.SHUTTLE_HORIZONTAL));

        Rumble.set(0, 0.5f, 0.2f);
        Assert.Equal(0.5f, pad.vibrationLeftMotor);
        Assert.Equal(0.2f, pad.vibrationRightDuration);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void removedPadFreesItsSlotAndAFullHouseLeavesTheFifthUnassigned()
    {
        Joystick first = ReInput.ConnectJoystick();
        Joystick second = ReInput.ConnectJoystick();
        Assert.Same(second, ControllerManager.joysticks[1]);

        ReInput.DisconnectJoystick(first);
        Assert.Equal(0, player.controllers.joystickCount);
        Joystick third = ReInput.ConnectJoystick();
        Assert.Same(third, ControllerManager.joysticks[0]);

        ReInput.ConnectJoystick();
        ReInput.ConnectJoystick();
        Joystick fifth = ReInput.ConnectJoystick();
        Assert.False(ReInput.controllers.IsJoystickAssigned(fifth));
        Assert.Equal(5, changes);
    }

    [Fact]
    public void deviceSwitchRaisesTheChangeOncePerSwitch()
    {
        int keyboardUses = 0;
        ControllerManager.onKeyboardUsed += () => keyboardUses++;
        Joystick pad = ReInput.ConnectJoystick();
        changes = 0;

        player.SetButton(WidgetSatchelAction.JUMP, true);
        EngineLoop.Step();
        player.SetButton(WidgetSatchelAction.SWAT, true);
        EngineLoop.Step();
        Assert.Equal(1, changes);
        Assert.Equal(1, keyboardUses);

        player.SetAxis(WidgetSatchelAction.MOVE, -1f, pad);
        EngineLoop.Step();
        Assert.Equal(2, changes);
        Assert.Equal(1, keyboardUses);
    }

    [Fact]
    public void disabledLayoutReadsNothingAndRumbleFollowsTheSetting()
    {
        Joystick pad = ReInput.ConnectJoystick();
        player.SetButton(WidgetSatchelAction.CONFIRM, true);
        ControllerManager.setInputLayout(false);
        EngineLoop.Step();
        Assert.False(ControllerManager.getButton(WidgetSatchelAction.CONFIRM));
        ControllerManager.setInputLayout();
        Assert.True(ControllerManager.getButton(WidgetSatchelAction.CONFIRM));

        Rumble.set(0, 0f);
        Assert.Equal(0f, pad.vibrationLeftMotor);
        GameManager.currentGameSettings.useRumble = false;
        Rumble.set(0, 0.7f);
        Assert.Equal(0f, pad.vibrationLeftMotor);
        GameManager.currentGameSettings.useRumble = true;
        Rumble.set(0, 0.7f);
        GameManager.currentGameSettings.useRumble = false;
        Rumble.stop();
        Assert.Equal(0f, pad.vibrationLeftMotor);
    }

    static Sprite glyph(string name)
    {
        Sprite sprite = Sprite.Create(null, new Rect(0, 0, 60, 60), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static ControllerElementsObject.ControllerEntry entry(string guid, string element, string sprite) =>
        new ControllerElementsObject.ControllerEntry { controllerGUID = guid, elements = { new ControllerElementsObject.ElementEntry { elementName = element, sprite = glyph(sprite) } } };

    /// <summary>A loaded asset: its fields are read before OnEnable, as Unity deserialises them.</summary>
    internal static T asset<T>(Action<T> fill) where T : ScriptableObject
    {
        T so = (T)Activator.CreateInstance(typeof(T), true);
        fill(so);
        typeof(LocalizedScriptableObject).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(so, null);
        return so;
    }

    ButtonPromptController prompt(int action, List<ControllerElementsObject.ControllerEntry> entries)
    {
        GameObject go = new GameObject("Prompt");
        go.SetActive(false);
        ButtonPromptController controller = go.AddComponent<ButtonPromptController>();
        controller.rectTransform = go.AddComponent<RectTransform>();
        controller.layoutGroupCacher = go.AddComponent<LayoutGroupCacher>();
        controller.contentSizeFitter = go.AddComponent<ContentSizeFitter>();
        controller.horizontalLayoutGroup = go.AddComponent<HorizontalLayoutGroup>();
        controller.buttonImage = new GameObject("Image").AddComponent<Image>();
        controller.buttonImage.transform.SetParent(go.transform);
        controller.textMeshProUGUI = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        controller.textMeshProUGUI.transform.SetParent(go.transform);
        controller.buttonPromptObject = asset<ButtonPromptObject>(o => {
            o.action = action;
            o.localizedName = new LocalizedString { [LanguageOption.English] = "Jump", [LanguageOption.Japanese] = "ジャンプ" };
        });
        ControllerElementsObject elements = ScriptableObject.CreateInstance<ControllerElementsObject>();
        elements.controllerEntries = entries;
        typeof(ButtonPromptController).GetField("controllerElements", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, elements);
        go.SetActive(true);
        return controller;
    }

    // The prompt shows the glyph of the device last used and the action's label, refreshed on controller and language change.
    [Fact]
    public void promptFollowsTheDeviceAndTheLanguage()
    {
        string xbox = GamepadGuid.XBOX_ONE_CONTROLLER;
        ReInput.controllers.Keyboard.bindings.Add(new ActionElementMap(WidgetSatchelAction.JUMP, "Space"));
        ButtonPromptController controller = prompt(WidgetSatchelAction.JUMP, new List<ControllerElementsObject.ControllerEntry> {
            entry(xbox, "A", "Xbox A"), entry(xbox, "A", "Xbox A play"), entry(xbox, "A", "Xbox A menu"), entry("", "Space", "Key Space") });
        EngineLoop.Step();
        Assert.Equal("Key Space", controller.buttonImage.sprite.name);
        Assert.Equal("Jump", controller.textMeshProUGUI.text);

        Joystick pad = ReInput.ConnectJoystick(new Guid(xbox));
        pad.bindings.Add(new ActionElementMap(WidgetSatchelAction.JUMP, "A"));
        player.SetButton(WidgetSatchelAction.JUMP, true, pad);
        EngineLoop.Step();
        Assert.Equal("Xbox A play", controller.buttonImage.sprite.name);

        player.SetButton(WidgetSatchelAction.SWAT, true);
        EngineLoop.Step();
        Assert.Equal("Key Space", controller.buttonImage.sprite.name);

        Language.languageOption = LanguageOption.Japanese;
        Assert.Equal("ジャンプ", controller.textMeshProUGUI.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void diageticPromptRisesOnlyForThePlayerAndPicksThePreferredElement()
    {
        ReInput.controllers.Keyboard.bindings.Add(new ActionElementMap(WidgetSatchelAction.CONFIRM, "E"));
        ReInput.controllers.Keyboard.bindings.Add(new ActionElementMap(WidgetSatchelAction.CONFIRM, "Enter"));
        ControllerElementsObject.ControllerEntry keys = entry("", "E", "Key E");
        keys.elements.Add(new ControllerElementsObject.ElementEntry { elementName = "Enter", sprite = glyph("Key Enter"), isPreferredMenuElement = true });
        ButtonPromptController controller = prompt(WidgetSatchelAction.CONFIRM, new List<ControllerElementsObject.ControllerEntry> { keys });
        GameObject sign = new GameObject("Sign");
        sign.SetActive(false);
        controller.transform.SetParent(sign.transform);
        sign.AddComponent<BoxCollider2D>();
        Animator animator = sign.AddComponent<Animator>();
        DiageticButtonPromptController diagetic = sign.AddComponent<DiageticButtonPromptController>();
        typeof(DiageticButtonPromptController).GetField("usesSelfTrigger", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(diagetic, true);
        controller.inputLayout = 1;
        sign.SetActive(true);
        EngineLoop.Step();
        Assert.True(animator.GetBool("Disappear"));

        GameObject bot = new GameObject("Bot") { tag = "Enemy" };
        sign.SendMessage("OnTriggerEnter2D", bot.AddComponent<BoxCollider2D>());
        Assert.False(diagetic.promptUp);
        GameObject hero = new GameObject("Sprocket") { tag = "Player" };
        sign.SendMessage("OnTriggerEnter2D", hero.AddComponent<BoxCollider2D>());
        Assert.True(diagetic.promptUp);
        Assert.True(animator.GetBool("Appear"));
        Assert.False(animator.GetBool("Disappear"));
        Assert.Equal("Key E", controller.buttonImage.sprite.name);

        sign.SendMessage("OnTriggerExit2D", hero.GetComponent<Collider2D>());
        Assert.False(diagetic.promptUp);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
