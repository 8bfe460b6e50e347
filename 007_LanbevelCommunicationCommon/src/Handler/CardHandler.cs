using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.MetaData;
using System;

namespace Lanbevel.Communication.Common.Handler
{
	/// <summary>
	/// Wrapper class to abstract all properties from CardInfo
	/// </summary>
	public class CardHandler
	{
		/// <summary>
		/// Internal instance of list of CardInfos for wrapper methods
		/// </summary>
		private static CardHandler instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="CardHandler"/> class.
		/// </summary>
		private CardHandler()
		{
			Init();
		}

		/// <summary>
		/// Returns instance of list of CardInfos
		/// </summary>
		public static CardHandler Instance
		{
			// Created on first access and reused afterwards. The card table is built once, in the
			// constructor.
			get
			{
				if (instance == null)
				{
					instance = new CardHandler();
				}
				return instance;
			}
		}

		/// <summary>
		/// List of CardInfos
		/// </summary>
		private CardMetaDataContainer CardInfos
		{
			get;
			set;
		}

		/// <summary>
		/// Returns CardInfo object
		/// </summary>
		/// <param name="type">CardType</param>
		/// <returns>CardInfo object</returns>
		public CardMetaData GetCardMetaData(CardType type)
		{
			// Returns whatever the container gives for an unknown type. The two getters below
			// treat null as unknown.
			return CardInfos.Get(type);
		}

		/// <summary>
		/// Returns category of given card type
		/// </summary>
		/// <param name="type">CardType</param>
		/// <returns>Category of type</returns>
		public CardCategory GetCategory(CardType type)
		{
			var cardInfo = GetCardMetaData(type);
			if (cardInfo == null)
			{
				// Unknown card types report Undefined instead of failing.
				return CardCategory.Undefined;
			}

			return cardInfo.Category;
		}
		
		/// <summary>
		/// Returns client count of given card type
		/// </summary>
		/// <param name="type">CardType</param>
		/// <returns>ClientCount of type</returns>
		public Int32 GetClientCount(CardType type)
		{
			var cardInfo = GetCardMetaData(type);
			if (cardInfo == null)
			{
				// An unknown card type counts as having no clients.
				return 0;
			}

			return cardInfo.ClientCount;
		}

		private void Init()
		{
			CardInfos = new CardMetaDataContainer();
		}
	}
}
