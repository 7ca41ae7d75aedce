/*
 * Turns text into Base64 through a chosen character encoding, and back again: Encode gets that
 * encoding's bytes and Base64-encodes them, and Decode reverses both steps.
 */
using System;
using System.Text;

public class MyBase64str
{
    private Encoding enc;

    public MyBase64str(string encStr)
    {
        //文字エンコードを指定してBase64で文字列をエンコードする
        this.enc = Encoding.GetEncoding(encStr);
    }

    public string Encode(string str)
    {
        //文字列をByte型配列に変換
        byte[] bytes = enc.GetBytes(str);

        //Byte型配列をBase64で文字列に変換して返す
        return Convert.ToBase64String(bytes);
    }

    public string Decode(string str)
    {
        //Base64文字列をByte型配列にする
        byte[] bytes = Convert.FromBase64String(str);

        //byte型配列を文字列にデコードして返却
        return enc.GetString(bytes);
    }
}
