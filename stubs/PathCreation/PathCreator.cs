// Replacement for PathCreation (Bézier Path Creator, an asset-store package): the road's path as a line
// through its points, and PathFollower, which moves its object along that path each frame, looping.
using UnityEngine;

namespace PathCreation
{
    public class PathCreator : MonoBehaviour
    {
        public Vector3[] points;

        public Vector3 GetPointAtDistance(float distance)
        {
            float length = 0;
            for (int i = 1; i < points.Length; i++) length += (points[i] - points[i - 1]).magnitude;
            distance = length > 0 ? (distance % length + length) % length : 0;
            for (int i = 1; i < points.Length; i++)
            {
                var segment = (points[i] - points[i - 1]).magnitude;
                if (distance <= segment) return points[i - 1] + (points[i] - points[i - 1]) * (distance / segment);
                distance -= segment;
            }
            return points[0];
        }
    }
}

namespace PathCreation.Examples
{
    public class PathFollower : MonoBehaviour
    {
        public PathCreator pathCreator;
        public float speed = 5;
        private float _distanceTravelled;

        private void Update()
        {
            if (pathCreator == null) return;
            _distanceTravelled += speed * Time.deltaTime;
            transform.position = pathCreator.GetPointAtDistance(_distanceTravelled);
        }
    }
}
