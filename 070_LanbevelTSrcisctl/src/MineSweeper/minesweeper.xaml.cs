/*
 * Hosts a minesweeper Game bound as the DataContext and keeps a count of consecutive wins in the
 * title. Any loss resets the count, and the title goes back to the plain name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using ReflectionIT.Minesweeper;

namespace Lanbevel.TS.rcis_ctl.MineSweeper
{
	/// <summary>
	/// Interaction logic for MineSweeper.xaml
	/// </summary>
	public partial class MineSweeper : MetroWindow
	{

		Game _game;

		int gameWonCounter = 0;



		public MineSweeper()
		{
			InitializeComponent();

			_game = new Game();
			_game.Init(field, 10, 10, 10);
			_game.Setup();
			_game.GameOver += _game_GameOver;

			DataContext = _game;
		}



		void _game_GameOver(object sender, EventArgs e)
		{
			// For example, win, win, loss gives titles with counts 1 and 2, then plain "MineBRO".
			if (_game.Won) gameWonCounter++;
			else gameWonCounter = 0;

			if (gameWonCounter > 0) this.Title = string.Format("MineBRO - Games won: {0}", gameWonCounter);
			else this.Title = "MineBRO";
		}



		private void ButtonStart_Click(object sender, RoutedEventArgs e)
		{
			_game.Setup();
		}
	}
}
