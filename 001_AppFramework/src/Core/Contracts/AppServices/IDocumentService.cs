/*
 * Opens a document asynchronously from a file name and its raw bytes.
 */
namespace AppFramework.Core.Contracts.AppServices;

public interface IDocumentService
{
    Task OpenDocument(string fileName, byte[] data);
}
