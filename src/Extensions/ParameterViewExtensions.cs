/*
 * Reports true only when the incoming parameters contain the named entry and its value differs
 * from the given value by T's default equality; an absent name gives false.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;

namespace com.evrivo.lib.BlazorComponents.Extensions;

public static class ParameterViewExtensions
{
    public static bool DidParameterChange<T>(this ParameterView parameters, string parameterName, T parameterValue)
    {
        return parameters.TryGetValue<T>(parameterName, out var newValue) && !EqualityComparer<T>.Default.Equals(newValue, parameterValue);
    }
}
