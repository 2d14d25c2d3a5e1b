using UnityEngine;

/// <summary>
/// Page-flip book: currentPage is the page it is open at.
/// </summary>
public class BookProCustom : MonoBehaviour
{
    public int currentPage;

    /// <summary>
    /// Turns the book back to its first page.
    /// </summary>
    public void ReverseBook()
    {
        currentPage = 0;
    }
}
