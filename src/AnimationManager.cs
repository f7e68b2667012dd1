/*
 * Caches the object's legacy Animation component in Awake and exposes an indexer returning the
 * index-th state in enumeration order, or null when out of range.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    private UnityEngine.Animation anim;
    
    void Awake()
    {
      anim = animation;
    }
    
    public AnimationState this[int index]
    {
      get {
        int i = 0;
        foreach( AnimationState state in anim )
        {
          if( i == index )
          {
            return state;
          }
          i++;
        }
        return null;
      }
    }
}
