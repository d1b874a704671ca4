/*
 * Scene object that owns a pool of wheel brains built from a prefab. It pre-stocks defaultCapacity
 * instances in build and exposes the pool for WheelFormation.
 */
using DalteLix.Factory;
using DalteLix.Singleton;

using UnityEngine;

public class WheelFactoryContainer : TiniesObject {
	[SerializeField] private BrainWheel prefab;
	[SerializeField, Min(0)] private int defaultCapacity;

	private GameObjectFactory<BrainWheel> _factory;
	public GameObjectFactory<BrainWheel> factory => _factory;

	protected override void build() {
		base.build();

		_factory = new GameObjectFactory<BrainWheel>(prefab);
		_factory.StoreProducts(defaultCapacity);
	}
}
