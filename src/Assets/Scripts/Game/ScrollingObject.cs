/*
 * Tints the front and back sprites of a path-following object to match the time of day. On
 * OnTimeChanged it picks a start colour and a target colour; for example, NIGHT goes from evening
 * to night. Update lerps between the two by game.l. Once that value passes 0.999, the start colour
 * is set to the target, so the tint holds.
 */
using PathCreation.Examples;
using UnityEngine;

public class ScrollingObject : MonoBehaviour
{
    [SerializeField] private GameProxy gp;
    [SerializeField] private Game game;
    [SerializeField] private Color day;
    [SerializeField] private Color night;
    [SerializeField] private Color morning;
    [SerializeField] private Color evening;
    [SerializeField] private SpriteRenderer rendererFace;
    [SerializeField] private SpriteRenderer rendererBack;
    [SerializeField] private PathFollower pathFollower;
    [SerializeField] private float speed;

    private Color currTint;
    private Color tgtTint;

    private void Start()
    {
        currTint = day;
        tgtTint = day;
        // The Game found in the scene replaces whatever was assigned in the inspector.
        game = FindObjectOfType<Game>();
        game.OnTimeChanged += OnTimeChanged;
        // The follower walks the path that GameProxy supplies.
        pathFollower.pathCreator = gp.pathCreator;
    }

    private void Update()
    {
        rendererBack.color = Color.Lerp(currTint, tgtTint, game.l);
        rendererFace.color = Color.Lerp(currTint, tgtTint, game.l);

        // Without this, the colours would jump back to the old start colour if game.l later drops.
        if (game.l > 0.999) currTint = tgtTint;
    }

    private void OnTimeChanged(WeatherTypes weather)
    {
        switch (weather)
        {
            case WeatherTypes.DAY:
                currTint = morning;
                tgtTint = day;
                break;
            case WeatherTypes.NIGHT:
                currTint = evening;
                tgtTint = night;
                break;
            case WeatherTypes.MORNING:
                currTint = night;
                tgtTint = morning;
                break;
            case WeatherTypes.EVENING:
                currTint = day;
                tgtTint = evening;
                break;
            default: return;
        }
    }
}
