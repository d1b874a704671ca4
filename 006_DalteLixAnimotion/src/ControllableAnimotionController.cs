/*
 * Lets other code set the inherited progress directly.
 */
namespace DalteLix.Animotion {  
  public class ControllableAnimotionController : AnimotionController {  
    public void SetProgress(float progress) => this.progress = progress;
  }
}
