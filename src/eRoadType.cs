/// <summary>
/// Road types valued from 0 (campo) to 25 (tokio_garden). Underscored names combine or vary base
/// areas, and inserting a member renumbers all later ones.
/// </summary>
public enum eRoadType
{
  campo,
  ciudad,
  bosque,
  bosque_campo,
  bosque_ciudad,
  campo_bosque,
  campo_ciudad,
  ciudad_campo,
  ciudad_bosque,
  canyon_bridgeA1,
  canyon_bridgeA2,
  canyon,
  canyon_wallsA1,
  canyon_wallsA2,
  canyon_asymA1,
  canyon_asymA2,
  canyon_asymB1,
  canyon_asymB2,
  canyon_tunnelA,
  canyon_tunnelB,
  canyon_wallsB,
  canyon_tunnel,
  tokio,
  tokio_bridgeA1,
  tokio_bridgeA2,
  tokio_garden
}
