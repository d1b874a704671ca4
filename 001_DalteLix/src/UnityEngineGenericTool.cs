using System;
using Object = UnityEngine.Object;

/// <summary>
/// Attention: 
///      Ne pas mettre le mot "Instance" dans les méthodes d'un "Singleton"
///          car ce mot est récupéré en "réserver" par l'auto-complétion (Intellisense)
/// </summary>
public class UnityEngineGenericTool
{
	/// <summary>
	/// Matches the exact, case-sensitive name; an unknown name yields the default value, usually
	/// the first member.
	/// </summary>
	public static T getEnumByLabel< T >( string stateName ) where T : Enum {
        var values = Enum.GetNames( typeof(T) );
        for ( int i = 0; i < values.Length; i++ ) {
            if ( values[i] == stateName ) {
                // GetNames and GetValues share the same ordering, so index i maps the name to its
                // value.
                return (T)Enum.GetValues(typeof(T)).GetValue(i);
            }
        }

        return default(T);
    }

}
