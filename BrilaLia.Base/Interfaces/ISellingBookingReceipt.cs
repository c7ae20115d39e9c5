/*
 * Creates booking receipts, including a club variant whose privat flag defaults to false.
 */
namespace BrilaLia.Base.Interfaces;

public interface ISellingBookingReceipt
{
    void CreateBookingReceipt();

    void CreateBookingReceiptClub(bool privat = false);
}
