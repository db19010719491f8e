/*
 * Serializable record pairing name and notice text, in default and En variants, with a price, a
 * sprite, a render texture and an ownership flag. The constructor copies each argument into its
 * matching field unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PanelItem
{
    public string Name;
    public string NameEn;
    public int Price;
    public string Notice;
    public string NoticeEn;
    public Sprite Tex2D;
    public RenderTexture Tex3D;
    public bool Have;

    public PanelItem(string name, string nameen, int price, string notice, string noticeen, Sprite sprite, RenderTexture rendertexture, bool have)
    {
        this.Name = name;
        this.NameEn = nameen;
        this.Price = price;
        this.Notice = notice;
        this.NoticeEn = noticeen;
        this.Tex2D = sprite;
        this.Tex3D = rendertexture;
        this.Have = have;
    }
}
