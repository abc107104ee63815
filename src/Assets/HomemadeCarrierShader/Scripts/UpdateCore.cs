using System.Collections.Generic;
using UnityEngine;

public interface IUpdatable
{
    void Update();
}

public class UpdateCore : MonoBehaviour, IGameCoreElement
{
    private readonly List<IUpdatable> _updatables = new List<IUpdatable>();

    private void Awake()
    {
        this.Assign();
    }

    public void Add(IUpdatable updatable)
    {
        _updatables.Add(updatable);
    }

    public void Remove(IUpdatable updatable)
    {
        _updatables.Remove(updatable);
    }

    private void Update()
    {
        foreach (var updatable in _updatables.ToArray())
        {
            if (_updatables.Contains(updatable))
            {
                updatable.Update();
            }
        }
    }
}
