/*
 * Holds storage settings for messages: a main root, a temporary root that falls back to the main
 * one, and whether messages are stored.
 */
namespace Xtee.Core
{
  public class Storage
  {
    /// <summary>
    /// Used as TempRoot to mean temporary files stay in memory; TempInMemory checks for it.
    /// </summary>
    public const string InMemory = ":inmemory:";

    public Storage(string messagePathFormat, bool storeMessages, string main, string temp)
    {
      StoreMessages = storeMessages;
      MessagePathFormat = messagePathFormat;
      MainRoot = main;
      if (string.IsNullOrEmpty(temp))
      {
        temp = main;
      }
      TempRoot = temp;
    }

    public bool TempInMemory
    {
      get { return TempRoot == InMemory; }
    }

    public string MainRoot { get; private set; }
    public string TempRoot { get; private set; }
    public string MessagePathFormat { get; private set; }
    public bool StoreMessages { get; private set; }

    public void LoadTemporaryFilesInMemory()
    {
      TempRoot = InMemory;
    }
  }
}
