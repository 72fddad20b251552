namespace zaltanix.game.ui
{
    /// <summary>
    /// One row of the level list that LevelCellView shows.
    /// </summary>
    public class LevelData
    {
        public string text;
    }
}
