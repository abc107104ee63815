/*
 * Builds a Perlin-noise heightmap for a Terrain and rebuilds it every frame. Between frames it
 * slides the noise sample window along X, so the surface appears to move.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TerrainGen : MonoBehaviour 
{

    public int depth = 1;

    public int width = 50;
    public int height = 50;

    public float scale = 20f;
    public float offsetX = 100f;
    public float offsetY = 100f;
    [SerializeField] private GameProxy gameProxy;
    [SerializeField] private Terrain terrain;

    private bool isBackwards;
    private float loopOffset;

    private void Start()
    {
        offsetX = UnityEngine.Random.Range(0f, 9999f);
        offsetY = UnityEngine.Random.Range(0f, 9999f);
        // Example: an offsetX of 500 and a height of 50 give a loopOffset of 550.
        loopOffset = offsetX + height;
        terrain.terrainData = GenerateTerrain(terrain.terrainData);
    }

    void Update()
    {
        if (isBackwards) offsetX -= 0.01f;
        else offsetX += 0.01f;
        // Once offsetX passes loopOffset, it jumps back by height and moves backwards until it
        // drops below loopOffset minus height. It then moves forward again.
        if (offsetX > loopOffset)
        {
            offsetX -= height;
            isBackwards = true;
        }
        else if(offsetX < loopOffset - height) isBackwards = false;

        terrain.terrainData = GenerateTerrain(terrain.terrainData);
    }

    TerrainData GenerateTerrain(TerrainData terrainData)
    {
        // The resolution is one more than width, so a width of 50 asks for 51 samples per side.
        terrainData.heightmapResolution = width + 1;
        terrainData.size = new Vector3(width, depth, height);
        terrainData.SetHeights(0, 0, GenerateHeights());
        return terrainData;
    }

    float[,] GenerateHeights()
    {
        float[,] heights = new float[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                heights[i, j] = CalculateHeight(i, j);
            }
        }
        return heights;
    }
    float CalculateHeight(int x, int y)//Перлированные числа для высоты 
    {
        // Example: x of 25, width of 50 and scale of 20 give 10 plus offsetX, so scale sets how
        // many noise units the terrain spans.
        float xCoord = ((float)x) / width * scale + offsetX;
        float yCoord = ((float)y) / height * scale + offsetY;
        return Mathf.PerlinNoise(xCoord, yCoord);
    }
}
