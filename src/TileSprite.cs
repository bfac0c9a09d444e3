/*
 * Chooses tile visuals by tile type: GetSprite loads a sprite from Resources by path, and
 * GetFootPrintColor returns a color parsed from a hex string by FuncStr.parseColor. In GetSprite,
 * each type branch picks a sprite for the Prepair state, a footprint sprite for the Footprint and
 * End states, and a fallback sprite for any other state. The footprint path gets the suffix "
 * Perfect" only when the armorial is Perfect. Resources.Load returns null when no asset exists at
 * the built path, so a renamed or moved sprite shows up as a missing image, not an exception.
 */
using UnityEngine;
public static class TileSprite
{
    /// <summary>
    /// The armorial argument only affects the Footprint and End states, and it has no effect for
    /// EndTile. For example, ArrowUp, Footprint, Perfect loads "Speed Up/Up Footprint Tile
    /// Perfect", while ArrowUp, Footprint, non-Perfect loads "Speed Up/Up Footprint Tile".
    /// </summary>
    public static Sprite GetSprite(TileController.TileType Type, TileController.State State,TileController.FootprintArmorial footprintArmorial)
    {
        // Prebeat uses "Subbeat Tile" both for Prepair and for any state other than Footprint and
        // End, so only stepping on it changes its sprite.
        if (Type == TileController.TileType.Prebeat)
        {
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Subbeat Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Subbeat Tile");
        }
        else if (Type == TileController.TileType.Jump)
        {
            // Jump has the same layout as Prebeat, with "Jump Tile" as its Prepair and fallback
            // sprite and the plain root footprint sprites.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Jump Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Jump Tile");
        }
        else if (Type == TileController.TileType.JumpUp)
        {
            // JumpUp keeps its own Prepair and fallback sprite, but its footprints come from the
            // "Speed Up" folder. For example, End with a non-Perfect armorial gives "Speed Up/Up
            // Footprint Tile".
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Jump Up/JumpUp Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Speed Up/Up Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Speed Up/Up Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Jump Up/JumpUp Tile");
        }
        else if (Type == TileController.TileType.JumpDown)
        {
            // JumpDown mirrors JumpUp, taking its footprint sprites from the "Speed Down" folder.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Jump Down/JumpDown Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Speed Down/Down Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Speed Down/Down Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Jump Down/JumpDown Tile");
        }
        else if (Type == TileController.TileType.NormalUp)
        {
            // NormalUp shares the "Speed Up" footprint sprites with JumpUp and ArrowUp and differs
            // only in its Prepair and fallback sprite.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Normal Up/NormalUp Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Speed Up/Up Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Speed Up/Up Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Normal Up/NormalUp Tile");
        }
        else if (Type == TileController.TileType.NormalDown)
        {
            // NormalDown shares the "Speed Down" footprint sprites with JumpDown and ArrowDown.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Normal Down/NormalDown Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Speed Down/Down Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Speed Down/Down Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Normal Down/NormalDown Tile");
        }
        else if (Type == TileController.TileType.ArrowDown)
        {
            // Unlike the branches above, ArrowDown has two different sprites before it is stepped
            // on. Prepair loads "Speed Down/Down Tile Prepair", and any state other than Footprint
            // and End loads "Speed Down/Down Tile".
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Speed Down/Down Tile Prepair");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Speed Down/Down Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Speed Down/Down Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Speed Down/Down Tile");
        }
        else if (Type == TileController.TileType.ArrowUp)
        {
            // ArrowUp mirrors ArrowDown using the "Speed Up" folder, including the separate
            // Prepair sprite.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Speed Up/Up Tile Prepair");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Speed Up/Up Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Speed Up/Up Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Speed Up/Up Tile");
        }
        else if (Type == TileController.TileType.Up)
        {
            // Up also has separate Prepair and fallback sprites, but its footprints are the plain
            // root "Footprint Tile" sprites, not the "Speed Up" ones used by ArrowUp.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Speed Up Full/Speed Up Full Prepair");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Speed Up Full/Speed Up Full");
        }
        else if (Type == TileController.TileType.Down)
        {
            // Down mirrors Up with the "Slow Down Full" folder and also uses the plain root
            // footprint sprites.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Slow Down Full/Slow Down Full Prepair");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Slow Down Full/Slow Down Full");
        }
        else if (Type == TileController.TileType.PrebeatJump)
        {
            // PrebeatJump also has a Prepair sprite that differs from its fallback sprite.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Presubbeat Jump/Presubbeat Jump Prepair");
            // These checks are plain ifs, not else-ifs, but each one returns, so the result is the
            // same as the other branches.
            if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            // The else here pairs only with the End check, so any state that is not Prepair,
            // Footprint or End reaches the fallback sprite.
            if (State == TileController.State.End)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Presubbeat Jump/Presubbeat Jump");
        }
        else if (Type == TileController.TileType.EndTile)
        {
            // EndTile loads "End Tile/End Tile" in every state and never shows a footprint. Its
            // Prepair and Footprint checks return that same path.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("End Tile/End Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("End Tile/End Tile");
            else
                return Resources.Load<Sprite>("End Tile/End Tile");
        }
        else
        {
            // This branch covers every type not matched above, so a new TileType added without its
            // own branch gets the "Normal Tile" and root footprint sprites.
            if (State == TileController.State.Prepair)
                return Resources.Load<Sprite>("Normal Tile");
            else if (State == TileController.State.Footprint)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else if (State == TileController.State.End)
                return Resources.Load<Sprite>("Footprint Tile" + (footprintArmorial == TileController.FootprintArmorial.Perfect ? " Perfect" : ""));
            else
                return Resources.Load<Sprite>("Normal Tile");
        }
    }

    /// <summary>
    /// The footprint color depends on the type alone, with no state or armorial input, and each
    /// call parses its hex string again.
    /// </summary>
    public static Color GetFootPrintColor(TileController.TileType Type)
    {
        // Only six types have their own color. Every other type, including JumpUp, JumpDown,
        // NormalUp, NormalDown, PrebeatJump and EndTile, falls through to the final "00D699"
        // string.
        if (Type == TileController.TileType.Prebeat)
            return FuncStr.parseColor("FF6685");
        else if (Type == TileController.TileType.Jump)
            return FuncStr.parseColor("A66FEC");
        else if (Type == TileController.TileType.Up)
            return FuncStr.parseColor("0495BE");
        else if (Type == TileController.TileType.Down)
            return FuncStr.parseColor("EF4C4D");
        else if (Type == TileController.TileType.ArrowUp)
            return FuncStr.parseColor("3a8fc4");
        else if (Type == TileController.TileType.ArrowDown)
            return FuncStr.parseColor("eb4444");
        else
            return FuncStr.parseColor("00D699");
    }
}
