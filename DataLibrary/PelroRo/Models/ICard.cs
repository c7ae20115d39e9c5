/*
 * Contract for a card record. It covers holder names, customer and owner ids, validity dates,
 * closure details, price, acceptance, order links, group and entry counts.
 */
using System;

namespace PelroRo.Models;

public interface ICard
{
	string CustId { get; set; }

	int CardNumber { get; set; }

	string LastName { get; set; }

	string FirstName { get; set; }

	/// <summary>
	/// OwnerId and the other nullable ints may be absent, unlike Id and CardNumber.
	/// </summary>
	int? OwnerId { get; set; }

	DateTime? ClosedDate { get; set; }

	int ClosedIn { get; set; }

	string ClosedReason { get; set; }

	int Price { get; set; }

	string ClubName { get; set; }

	DateTime? ConfigDate { get; set; }

	string CardLabel { get; set; }

	int? Acceptance { get; set; }

	DateTime? ValidTill { get; set; }

	DateTime? ValidFrom { get; set; }

	string PrintName { get; set; }

	string Reason { get; set; }

	string Back { get; set; }

	/// <summary>
	/// FirstUsed and Sold are strings rather than dates.
	/// </summary>
	string FirstUsed { get; set; }

	string Sold { get; set; }

	int? ClubId { get; set; }

	int? OrderId { get; set; }

	int? OrderPositionId { get; set; }

	int Id { get; set; }

	bool Closed { get; set; }

	bool? NoShowChanger { get; set; }

	int? MaxEntries { get; set; }

	decimal? Verfallen { get; set; }

	decimal? Played { get; set; }

	/// <summary>
	/// ValidExtendedTill is a DateOnly, unlike the DateTime validity fields, so it holds no time of
	/// day.
	/// </summary>
	DateOnly? ValidExtendedTill { get; set; }

	bool? MarkedAsExtended { get; set; }

	string Group { get; set; }

	int? GroupNr { get; set; }
}
