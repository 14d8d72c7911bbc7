/*
 * Plays the player inside started levels with scripted input: running and jumping under satchel
 * weight, knockback and stun, a spike bounce, noclip flight, the unarmed swat with its animation
 * events, and the magnet pulling levers and a widget. startedLevel loads a level and returns its
 * player, optionally building extra objects first through a callback. input sets axes and buttons,
 * and run and EngineLoop.Step advance time. Speeds, heights and ratios are checked within ranges
 * rather than as exact values.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests : PlayTest
{
    [Fact]
    public void satchelWeightSlowsTheRunAndLowersTheJumpUnlessWeightlessIsOn()
    {
        PlayerController player = startedLevel("level1", out _);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // 45 widgets weigh the satchel SOO_HVVVVY.
        GameManager.currentGameData.widgets = 45;
        Assert.Equal(SatchelWeight.SOO_HVVVVY, GameManager.satchelWeight);

        input.SetAxis(WidgetSatchelAction.MOVE, 1f);
        run(0.6f);
        // Heavy, the run settles between 5 and 5.5 units per second; weightless, between 9.5 and
        // 10.
        Assert.InRange(body.velocity.x, 5f, 5.5f);
        input.SetButton(WidgetSatchelAction.JUMP, true);
        // Jump is held for two steps before the upward speed is sampled.
        EngineLoop.Step(2);
        float heavyJump = body.velocity.y;
        input.SetButton(WidgetSatchelAction.JUMP, false);
        run(1f);

        WidgetSatchelDebug.weightless = true;
        run(0.6f);
        Assert.InRange(body.velocity.x, 9.5f, 10f);
        input.SetButton(WidgetSatchelAction.JUMP, true);
        EngineLoop.Step(2);
        Assert.Equal(2, GameManager.currentGameData.totalJumps);
        // Both jumps are counted, and the heavy jump's upward speed is 50 to 65 percent of the
        // weightless one.
        Assert.InRange(heavyJump / body.velocity.y, 0.5f, 0.65f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void knockbackStunsAndOverridesSteeringASpikeBehindBouncesUpAndNoclipFliesFree()
    {
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Magnet);
        PlayerController player = startedLevel("level1", out _);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // Three seconds settle the player before ducking turns the magnet on.
        run(3f);
        input.SetButton(WidgetSatchelAction.DUCK, true);
        run(0.2f);
        Assert.True(player.magnetController.isOn);

        // A bot bumps him from the left, as BotController does.
        player.AddKnockback(new Vector2(1f, 0f), true);
        // Jump and leftward steering are pressed during the stun: the push still carries him up
        // and right, no jump is counted, he moves to the stunned layer and the magnet goes off.
        input.SetButton(WidgetSatchelAction.DUCK, false);
        input.SetButton(WidgetSatchelAction.JUMP, true);
        input.SetAxis(WidgetSatchelAction.MOVE, -1f);
        run(0.1f);
        Assert.True(player.stunned);
        Assert.Equal(PhysicsLayer.PLAYER_STUNNED, player.gameObject.layer);
        Assert.False(player.magnetController.isOn);
        Assert.True(body.velocity.x > 2f && body.velocity.y > 2f);
        Assert.Equal(0, GameManager.currentGameData.totalJumps);
        // After 1.5 seconds the stun is over, the layer is restored and the held leftward steering
        // takes effect.
        run(1.5f);
        Assert.False(player.stunned);
        Assert.Equal(PhysicsLayer.PLAYER, player.gameObject.layer);
        Assert.True(body.velocity.x < 0f);

        input.SetAxis(WidgetSatchelAction.MOVE, 0f);
        input.SetButton(WidgetSatchelAction.JUMP, false);
        run(1f);
        GameObject wedge = new GameObject("Wedge");
        wedge.tag = "Wedge";
        wedge.AddComponent<WedgeController>().hasSpike = true;
        // The spike sits 0.4 units behind him; touching the wedge bounces him up and right without
        // a stun.
        wedge.GetComponent<WedgeController>().spikePosition = (Vector2)player.transform.position + new Vector2(-0.4f, 0f);
        player.SendMessage("OnCollisionEnter2D", new Collision2D(wedge.AddComponent<BoxCollider2D>(), player.GetComponent<Collider2D>()));
        run(0.05f);
        Assert.False(player.stunned);
        Assert.True(body.velocity.x > 2f && body.velocity.y > 2f);

        // In noclip the horizontal and vertical axes move him: more than 7 units in 0.2 seconds,
        // on a slope of -0.5 to three decimals, matching the axes' ratio.
        WidgetSatchelDebug.noclip = true;
        Vector3 start = player.transform.position;
        input.SetAxis(WidgetSatchelAction.HORIZONTAL, 1f);
        input.SetAxis(WidgetSatchelAction.VERTICAL, -0.5f);
        run(0.2f);
        Vector3 moved = player.transform.position - start;
        Assert.True(moved.x > 7f);
        Assert.Equal(-0.5f, moved.y / moved.x, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void unarmedSwatCountsOnceAndItsHitboxAndJunkPushFaceThePlayerBetweenTheClipsEvents()
    {
        PlayerController player = startedLevel("level1", out _);
        // Walking left and then stopping leaves him facing left.
        input.SetAxis(WidgetSatchelAction.MOVE, -1f);
        run(0.3f);
        input.SetAxis(WidgetSatchelAction.MOVE, 0f);
        run(0.3f);

        input.SetButton(WidgetSatchelAction.SWAT, true);
        run(0.1f);
        // One swat is counted; its hitbox stays off until the clip's turnOnSwatter event and goes
        // off again at turnOffSwatter.
        Assert.Equal(1, GameManager.currentGameData.totalSwats);
        Assert.True(playing(player.attackAnimator, "Attack"));
        GameObject swat = player.swatController.unarmedAttack;
        Assert.False(swat.activeSelf);
        player.attackAnimator.SendMessage("turnOnSwatter");
        Assert.True(swat.activeSelf);
        // Facing left, the hitbox is mirrored to -1 and the area effector's force angle is 105
        // degrees.
        Assert.Equal(-1f, swat.transform.localScale.x);
        player.attackAnimator.SendMessage("turnOffSwatter");
        Assert.False(swat.activeSelf);
        Assert.Equal(105f, player.attackAnimator.GetComponentInChildren<AreaEffector2D>().forceAngle);
        // Another half second of holding the button adds no second swat.
        run(0.5f);
        Assert.Equal(1, GameManager.currentGameData.totalSwats);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>A lever as the scene holds it, with its guid, hit zones and pullbar.</summary>
    static SwitchController lever(Transform root, string guid, Vector3 position, Direction start)
    {
        GameObject go = PlayScene.child("Switch " + guid, root);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<GuidComponent>().serializedGuid = guid;
        SwitchController lever = go.AddComponent<SwitchController>();
        lever.status = new Status(SavableGameObjectType.NULL);
        lever.startSwitchState = start;
        lever.leftTrigger = PlayScene.child("Left Trigger", go.transform).AddComponent<TriggerController>();
        lever.rightTrigger = PlayScene.child("Right Trigger", go.transform).AddComponent<TriggerController>();
        lever.botTrigger = PlayScene.child("Bot Trigger", go.transform).AddComponent<TriggerController>();
        lever.pullbar = PlayScene.child("Pullbar", go.transform);
        lever.pullbar.AddComponent<SpriteRenderer>();
        lever.pullbar.AddComponent<BoxCollider2D>();
        // An empty list: this lever is linked to no other switch.
        lever.otherSwitches = new List<SwitchController>();
        return lever;
    }

    [Fact]
    public void magnetPullsOnlyALeverInFrontAndDropsItsWidgetsWhenThePlayerTurns()
    {
        GameManager.currentGameData.ownedDoohickies.Add(DoohickeyType.Magnet);
        SwitchController ahead = null, behind = null;
        WidgetController widget = null;
        // Before the level starts, the callback adds one lever six units to each side and a widget
        // at x 8.
        PlayerController player = startedLevel("level2", out _, r => {
            ahead = lever(r.transform, "6d000001-0000-0000-0000-000000000001", new Vector3(6f, 0f, 0f), Direction.RIGHT);
            behind = lever(r.transform, "6d000001-0000-0000-0000-000000000002", new Vector3(-6f, 0f, 0f), Direction.LEFT);
            GameObject go = PlayScene.child("Widget", r.transform);
            go.tag = "Widget";
            go.transform.position = new Vector3(8f, 0.3f, 0f);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>();
            widget = go.AddComponent<WidgetController>();
        });
        MagnetController magnet = player.magnetController;
        // Ducking for 0.9 seconds raises the magnet's field for mechanisms.
        input.SetButton(WidgetSatchelAction.DUCK, true);
        run(0.9f);
        Assert.True(magnet.fieldForMechanisms.gameObject.activeSelf);

        // Both pullbars enter the field, but only the lever ahead is pulled, turning left toward
        // the player; the one behind does not move.
        magnet.fieldForMechanisms.SendMessage("OnTriggerEnter2D", behind.pullbar.GetComponent<Collider2D>());
        magnet.fieldForMechanisms.SendMessage("OnTriggerEnter2D", ahead.pullbar.GetComponent<Collider2D>());
        Assert.True(playing(ahead.GetComponent<Animator>(), "to Left"));
        Assert.False(playing(behind.GetComponent<Animator>(), "to Right"));

        // The widget is drawn toward him; once he turns left it is dropped where it is, stays
        // there, and is not counted as collected.
        magnet.fieldForWidgets.SendMessage("OnTriggerEnter2D", widget.GetComponent<Collider2D>());
        run(0.1f);
        Assert.True(widget.transform.position.x < 8f);
        input.SetAxis(WidgetSatchelAction.MOVE, -1f);
        run(0.2f);
        Assert.False(player.facingRight);
        Vector3 dropped = widget.transform.position;
        run(1f);
        Assert.Equal(dropped, widget.transform.position);
        Assert.Equal(0, GameManager.currentGameData.widgets);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
