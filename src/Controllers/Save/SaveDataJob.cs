using System.Threading;
using Models.SaveModels;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Save
{
    public class SaveDataJob : MonoBehaviour
    {
        private readonly WaitCallback _callback = WriteSaveData;
        private static Network.NetworkApi _networkApi;
        private static int _runningJobs;
        private static readonly object _writeLock = new object();

        /// <summary>
        /// Whether a save job has not yet handed its data to the network part.
        /// </summary>
        public bool IsRunning
        {
            get { return Volatile.Read(ref _runningJobs) > 0; }
        }

        public void Initialize(Network.NetworkApi networkApi)
        {
            _networkApi = networkApi;
        }

        public void StartJob(SaveModel saveModel)
        {
            Interlocked.Increment(ref _runningJobs);
            ThreadPool.QueueUserWorkItem(_callback, saveModel);
        }

        private static void WriteSaveData(object data)
        {
            if (!(data is SaveModel saveModel)) return;
            // Jobs queued close together run on separate pool threads; one at a time writes the
            // user's data, so each prepares the data it wrote.
            lock (_writeLock)
            {
                _networkApi.User.SaveData = Network.StringCompression.Compress(AES.Encrypt(saveModel.GetSerializedJson().ToString(), "<SAVE_ENCRYPTION_KEY>"));
                _networkApi.EncryptData();
                _networkApi.HasUpdate = true;
            }
            Interlocked.Decrement(ref _runningJobs);
        }
    }
}
