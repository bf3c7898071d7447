/*
 * The two states of an icon button: Default or Hidden.
 */
namespace com.evrivo.lib.BlazorComponents.Models.Enums;

public enum EIconButtonState
{
    Default,
    Hidden
}
