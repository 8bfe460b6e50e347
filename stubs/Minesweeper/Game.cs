// Stand-in for the minesweeper game library (ReflectionIT.Minesweeper, not served): the game on a
// grid of buttons. A left click opens a cell (an empty one opens its neighbours too), a right click
// marks it; opening a mine loses, opening every other cell wins, and either ends the game.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ReflectionIT.Minesweeper
{
    public class Game
    {
        private UniformGrid field;
        private int rows, columns, mines;
        private bool[,] mine, open, marked;
        private bool over;
        private readonly Random random = new Random();

        public event EventHandler GameOver;

        public bool Won { get; private set; }

        public void Init(UniformGrid field, int rows, int columns, int mines)
        {
            this.field = field;
            this.rows = rows;
            this.columns = columns;
            this.mines = Math.Min(mines, rows * columns - 1);
        }

        /// <summary>Lays new mines and closes every cell.</summary>
        public void Setup()
        {
            mine = new bool[rows, columns];
            open = new bool[rows, columns];
            marked = new bool[rows, columns];
            over = false;
            Won = false;
            foreach (int cell in Enumerable.Range(0, rows * columns).OrderBy(i => random.Next()).Take(mines))
                mine[cell / columns, cell % columns] = true;
            field.Children.Clear();
            field.Rows = rows;
            field.Columns = columns;
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                {
                    var button = new Button { Width = 24, Height = 24, Tag = new Point(r, c) };
                    button.Click += (o, e) => Open((Point)((Button)o).Tag);
                    button.MouseRightButtonUp += (o, e) => Mark((Point)((Button)o).Tag);
                    field.Children.Add(button);
                }
        }

        private Button Cell(int r, int c)
        {
            return (Button)field.Children[r * columns + c];
        }

        private int Neighbours(int r, int c)
        {
            int count = 0;
            for (int dr = -1; dr <= 1; dr++)
                for (int dc = -1; dc <= 1; dc++)
                    if (r + dr >= 0 && r + dr < rows && c + dc >= 0 && c + dc < columns && mine[r + dr, c + dc]) count++;
            return count;
        }

        private void Mark(Point cell)
        {
            int r = (int)cell.X, c = (int)cell.Y;
            if (over || open[r, c]) return;
            marked[r, c] = !marked[r, c];
            Cell(r, c).Content = marked[r, c] ? "!" : null;
        }

        private void Open(Point cell)
        {
            int r = (int)cell.X, c = (int)cell.Y;
            if (over || open[r, c] || marked[r, c]) return;
            if (mine[r, c])
            {
                Cell(r, c).Content = "*";
                End(false);
                return;
            }
            Reveal(r, c);
            if (Enumerable.Range(0, rows * columns).All(i => open[i / columns, i % columns] || mine[i / columns, i % columns]))
                End(true);
        }

        private void Reveal(int r, int c)
        {
            if (r < 0 || r >= rows || c < 0 || c >= columns || open[r, c] || mine[r, c]) return;
            open[r, c] = true;
            marked[r, c] = false;
            int count = Neighbours(r, c);
            Button button = Cell(r, c);
            button.Content = count > 0 ? count.ToString() : null;
            button.IsEnabled = false;
            if (count == 0)
                for (int dr = -1; dr <= 1; dr++)
                    for (int dc = -1; dc <= 1; dc++)
                        Reveal(r + dr, c + dc);
        }

        private void End(bool won)
        {
            over = true;
            Won = won;
            GameOver?.Invoke(this, EventArgs.Empty);
        }
    }
}
