/*
 * Collects CSS classes and renders them as the text of a class attribute, shaped like
 * StyleBuilder: each copy of the struct shares one list, so chained calls accumulate.
 */
using System;
using System.Collections.Generic;

namespace com.evrivo.lib.BlazorComponents.Helpers;

/// <summary>
/// Represents class builder helper.
/// </summary>
public readonly struct CssBuilder
{
    private readonly List<string> _classes;

    /// <summary>
    /// Initializes new instance of <see cref="Helpers.CssBuilder"/>.
    /// </summary>
    /// <param name="classes">The classes to begin with.</param>
    public CssBuilder(string? classes)
    {
        _classes = [];
        AddClass(classes);
    }

    /// <summary>
    /// Adds classes to builder; blank ones are left out.
    /// </summary>
    /// <param name="classes">The classes to be added.</param>
    public CssBuilder AddClass(string? classes)
    {
        if (!string.IsNullOrWhiteSpace(classes))
        {
            _classes.AddRange(classes.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }

        return this;
    }

    /// <summary>
    /// Builds the string to be placed in a "class" attribute, null when there is no class.
    /// </summary>
    public string? Build()
    {
        return _classes.Count > 0 ? string.Join(" ", _classes) : null;
    }
}
