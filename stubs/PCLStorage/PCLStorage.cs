// Stand-in for PCLStorage: real files and folders; LocalStorage is the app's data folder
// (Xamarin.Essentials.FileSystem.AppDataDirectory). A missing file is answered with null, a
// missing folder with DirectoryNotFoundException. `PCLStorage.File` is a namespace here: the app
// aliases it (`using File = PCLStorage.File;`) and also uses System.IO.File unqualified next to
// `using PCLStorage;`, which a type of that name would make ambiguous.
using System.IO;
using System.Threading.Tasks;
using PCLStorage.File;

namespace PCLStorage
{
    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
        Task<IFile> GetFileFromPathAsync(string path);
        Task<IFolder> GetFolderFromPathAsync(string path);
    }

    public interface IFolder
    {
        string Path { get; }
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFile
    {
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    /// <summary>
    /// Only two of the library's collision options are here; the library also has options that
    /// fail, or pick a unique name, when the name is already taken.
    /// </summary>
    public enum CreationCollisionOption
    {
        ReplaceExisting,
        OpenIfExists
    }

    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }

    class LocalFileSystem : IFileSystem
    {
        public IFolder LocalStorage => new Folder(Xamarin.Essentials.FileSystem.AppDataDirectory);

        public Task<IFile> GetFileFromPathAsync(string path) =>
            Task.FromResult<IFile>(System.IO.File.Exists(path) ? new FileSystemFile(path) : null);

        public Task<IFolder> GetFolderFromPathAsync(string path)
        {
            if (!Directory.Exists(path)) throw new Exceptions.DirectoryNotFoundException(path);
            return Task.FromResult<IFolder>(new Folder(path));
        }
    }

    class Folder : IFolder
    {
        public Folder(string path) => Path = path;

        public string Path { get; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path)) Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new Folder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting || !System.IO.File.Exists(path))
                System.IO.File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }
    }
}

namespace PCLStorage.File
{
    public class FileSystemFile : IFile
    {
        public FileSystemFile(string path) => Path = path;

        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess) =>
            Task.FromResult<Stream>(fileAccess == FileAccess.Read
                ? System.IO.File.OpenRead(Path)
                : System.IO.File.Open(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
    }
}

namespace PCLStorage.Exceptions
{
    public class DirectoryNotFoundException : System.IO.DirectoryNotFoundException
    {
        public DirectoryNotFoundException(string path) : base("Folder not found: " + path) { }
    }
}
