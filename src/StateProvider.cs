/*
 * Holds named float, string and bool values in three separate dictionaries, so one key can carry
 * one value of each type independently. The setters insert a new key or overwrite an existing one.
 * The getters follow the TryGetValue pattern: they return false and leave the type's default in
 * the out parameter when the key is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateProvider
{
   Dictionary<string,float> _floatDictionary;
   Dictionary<string,string> _stringDictionary;
   Dictionary<string,bool> _boolDictionary;

   public StateProvider()
   {
      _floatDictionary = new Dictionary<string, float>();
      _stringDictionary = new Dictionary<string, string>();
      _boolDictionary = new Dictionary<string,bool>();
   }

   public void SetFloat( string key, float value )
   {
      // Writing by indexer for an existing key avoids Add, which throws on a duplicate key.
      if( _floatDictionary.ContainsKey( key ) )
         _floatDictionary[key] = value;
      else
         _floatDictionary.Add( key, value );
   }

   public bool GetFloat( string key, out float saveTo )
   {
      return _floatDictionary.TryGetValue( key, out saveTo );
   }

   public void SetString( string key, string value )
   {
      if( _stringDictionary.ContainsKey( key ) )
         _stringDictionary[key] = value;
      else
         _stringDictionary.Add( key, value );
   }

   public bool GetString( string key, out string saveTo )
   {
      return _stringDictionary.TryGetValue( key, out saveTo );
   }

   public void SetBool( string key, bool value )
   {
      if( _boolDictionary.ContainsKey( key ) )
         _boolDictionary[key] = value;
      else
         _boolDictionary.Add( key, value );
   }

   public bool GetBool( string key, out bool saveTo )
   {
      return _boolDictionary.TryGetValue( key, out saveTo );
   }
}
