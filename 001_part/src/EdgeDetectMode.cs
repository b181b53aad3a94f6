/// <summary>
/// Names four edge detection modes based on depth, normals or Sobel filtering.
/// </summary>
public enum EdgeDetectMode
{
    TriangleDepthNormals,
    RobertsCrossDepthNormals,
    SobelDepth,
    SobelDepthThin,
}
