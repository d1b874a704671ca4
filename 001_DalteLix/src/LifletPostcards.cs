using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stored postoffice and postcard pairs replayed to restore committed postcards.
/// </summary>
[CreateAssetMenu(menuName = "Lanravex/Liflets/+postcards", order = 1)]
public class LifletPostcards : TiniesScriptable
{
  [System.Serializable] public class PostcardBuffer
  {
    public string postoffice = string.Empty;
    public string postcard = string.Empty;
  }
  
  /// <summary>
  /// When a profile is abandonned ; new LifletPostcards.apply() can be called
  /// used to restore committed postcards.
  /// See @SceneOverlayLiflet.reactPlayerProfile
  /// </summary>
  public List<PostcardBuffer> buffers = new List<PostcardBuffer>();
  /// <summary>
  /// Buffers whose post office cannot be fetched are skipped silently, in list order.
  /// </summary>
  public void apply()
  {
    foreach(PostcardBuffer buffer in buffers)
    {
      PostOffice postoffice = PostOffice.fetchPost(buffer.postoffice);
      if(postoffice != null)
      {
        postoffice.sendPostcard(buffer. postcard,true);
      }
    }
  }
}
