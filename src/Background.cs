/*
 * Draws a texture behind the scene each frame, scaled to the full screen height, keeping its
 * aspect ratio and centred horizontally.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Background : MonoBehaviour
{
  #region member
  public Texture2D background;

  private Vector2 mSize;
  private float mAspect;

  void Start()
  {
    mSize = new Vector2(background.width, background.height);
    mAspect = mSize.x / mSize.y;
  }

  // 카메라가 렌더링 하기 막 전에
  void OnPreRender()
  {
    GL.PushMatrix();
    GL.LoadPixelMatrix();

    // Width follows the screen height, so a 2:1 texture on a 1080-pixel-high screen is 2160 pixels
    // wide.
    var width = Screen.height * mAspect;
    var left = Screen.width * 0.5f;

    Graphics.DrawTexture
    (
      new Rect(left - width * 0.5f, Screen.height, width, -Screen.height), background
    );

    GL.PopMatrix();
  }
  #endregion
}
