/*
 * Works on files under the project's Assets folder and cuts the frames of sprite sheets into
 * separate PNG files when the scene starts. For each sheet in spritesToCut, ReadAnimationData
 * turns a matching text file of frame rectangles and offsets into JSON. Start then copies each
 * frame onto a transparent canvas of textureSize, placed around the canvas centre by the frame's
 * offsets, and SaveTextureFile writes that canvas out.
 */
using UnityEngine;
using System.IO;
using System;
using LitJson;

using Object = UnityEngine.Object;

public class CuterEngine : MonoBehaviour
{
    public Texture2D[] spritesToCut;
    public Vector2 textureSize;

    void Start()
    {
        // One transparent white pixel for every canvas pixel; this array clears the fresh canvas
        // made for each frame.
        Color[] cutedColored = new Color[(int)(textureSize.x * textureSize.y)];
        for (int p = 0; p < cutedColored.Length; p++)
        {
            cutedColored[p] = 	new Color32(255, 255, 255, 0);
        }

        for (int n = 0; n < spritesToCut.Length; n++)
        {
            //Load Data file
            JsonData jData = ReadAnimationData("Assets/Tools/SpriteCuter/AnimationData/" + spritesToCut[n].name);
            for (int i = 0; i < jData.Count; i++)
            {
                int spriteTextureWith = int.Parse(jData[i]["w"].ToString());
                int spriteTextureHeight = int.Parse(jData[i]["h"].ToString());

                int spriteTextureX = int.Parse(jData[i]["x"].ToString());
                // Frame y in the data counts from the top of the sheet, while Unity counts pixels
                // from the bottom. For example, y=10 and h=40 on a sheet 512 pixels high read from
                // row 512-40-10=462.
                int spriteTextureY = -int.Parse(jData[i]["y"].ToString()) + (spritesToCut[n].height - spriteTextureHeight);

                int texOffsetX = int.Parse(jData[i]["ox"].ToString());
                int texOffsetY = int.Parse(jData[i]["oy"].ToString());

                // ox and oy place the frame's top-left corner relative to the canvas centre, with
                // y pointing down, so h+oy is how far the bottom edge lies below the centre. For
                // example, h=40 and oy=-50 on a 256 canvas give startY 138, which puts the top
                // edge 50 pixels above the centre.
                texOffsetY = spriteTextureHeight + texOffsetY;

                int textureStartX = (int)(textureSize.x / 2) + texOffsetX;
                int textureStartY = (int)(textureSize.y / 2) - texOffsetY;

                Texture2D tmpTexture = new Texture2D((int)(textureSize.x), (int)(textureSize.y));
                tmpTexture.SetPixels(cutedColored);
                tmpTexture.Apply();
                Debug.Log(spritesToCut[n].name);

                // GetPixels needs the sheet texture to be readable.
                Color[] cutPart = spritesToCut[n].GetPixels(spriteTextureX, spriteTextureY, spriteTextureWith, spriteTextureHeight);
                tmpTexture.SetPixels(textureStartX, textureStartY, spriteTextureWith, spriteTextureHeight, cutPart);
                tmpTexture.Apply();
                // The file is named after the sheet with the frame index appended; for example,
                // frame 3 of walk becomes walk3.png.
                SaveTextureFile(tmpTexture, "Assets/Tools/SpriteCuter/AnimationCuts/" + spritesToCut[n].name + i.ToString() + ".png");
            }
        }
        Debug.Log("Finish CUT");
    }

    private static Texture2D SaveTextureFile(Texture2D incomingTexture, string incomingDataPath)
    {
        FileStream binaryFile = new FileStream(incomingDataPath, FileMode.Create);
        BinaryWriter binaryWriter = new BinaryWriter(binaryFile);

        binaryWriter.Write(incomingTexture.EncodeToPNG());

        binaryWriter.Close();
        binaryFile.Close();

        Debug.Log("Complete");
        return incomingTexture;
    }

    private JsonData ReadAnimationData(string loadFileName)
    {
        StreamReader dataFile = new StreamReader(loadFileName + ".txt");
        string jsonData = string.Empty;
        while (!dataFile.EndOfStream)
        {
            // ReadLine drops the line breaks, so the whole file becomes one line of text.
            jsonData += dataFile.ReadLine();
        }

        dataFile.Close();

        // This quotes the object-literal keys so the text becomes JSON. ox and oy must go first,
        // because after they become "ox" the inner quote stops the later x: replacement from
        // matching inside them.
        jsonData = jsonData.Replace("ox", "\"ox\"");
        jsonData = jsonData.Replace("oy", "\"oy\"");
        // The x:, y:, w: and h: keys only match when the colon follows the key directly.
        jsonData = jsonData.Replace("x:", "\"x\":");
        jsonData = jsonData.Replace("y:", "\"y\":");
        jsonData = jsonData.Replace("w:", "\"w\":");
        jsonData = jsonData.Replace("h:", "\"h\":");
        // Removing .5 turns half-pixel values into integers that int.Parse accepts; for example,
        // 12.5 becomes 12.
        jsonData = jsonData.Replace(".5", string.Empty);

        Debug.Log(jsonData);
        
        return JsonMapper.ToObject(jsonData);
    }
}
