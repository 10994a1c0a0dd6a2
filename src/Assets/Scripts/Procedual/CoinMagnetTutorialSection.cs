/*
 * Five-row tutorial section that scatters coins over a random selection of its street tiles, sized
 * by _amount. Each chosen tile is shifted two rows back and converted to a world position. It is
 * skipped if the player stands there; otherwise a coin element is added to the map manager and
 * entered into collision handling at once.
 */
using _WildCity;
using _WildCity.Map;
using UnityEngine;
using _WildCity.Procedual;

public class CoinMagnetTutorialSection : Section {

    [SerializeField]
    private int _amount = 12;

    public override int Length {
        get { return 5; }
    }

    protected override internal void OnCreateSection()
    {
    }

    public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout) {
        base.Fill(gameplayLayout, genericGraphicsLayout);

        var coinSpawner = THUtils.Singleton<CoinSpawner>.Instance;

        var streetTileInformations = THUtils.UnityUtils.GetRandomAmount(GetStreetTiles(), _amount);

        // Moves each coin two rows before its chosen tile, e.g. a tile at local (1, 3) puts the
        // coin at local (1, 1).
        Point pointOffset = new Point(0, -2);
        for (int i = 0; i < streetTileInformations.Count; i++) {
            Point worldPos = GetWorldPosition(streetTileInformations[i].Position + pointOffset);
            // No coin is placed on the tile the player currently occupies.
            if (worldPos == MapManager.GetMapPos(THUtils.Singleton<Player>.Instance.transform)) {
                continue;
            }

            var coin = new MapElementCoin();
            coin.SetPrefab(coinSpawner.CoinPrefab, coinSpawner.CoinCollectSound, CurrentCurve.Direction);

            THUtils.Singleton<MapManager>.Instance.AddElement(coin, worldPos, CurveMap.Instance.GetLogicalPositionForStreetWorldPos(worldPos));
            // Called right after AddElement, so the new coin is already at worldPos when collision
            // entry runs.
            THUtils.Singleton<MapManager>.Instance.CollisionManualEnter(coin, worldPos);
        }
    }
}
