/*
 * Exposes an array of tk2d sprites to the inspector; its OnEnable and OnDisable bodies contain no
 * code.
 */
using UnityEngine;

public class UnloadSpriteOnHide : MonoBehaviour
{

    #region Fields

    public tk2dBaseSprite[] collectionToDestroy;
    #endregion

    #region Methods
    #region Unity Methods

    void OnDisable()
    {
    }



    void OnEnable()
    {
    }
    #endregion
    #endregion
}
