/*
 * Asset operations link into a dependency graph through PrerequisiteCount, Next and Add. Each one
 * is driven through Start, Update with a bool result, Complete and Cancel.
 */
using System.Collections.Generic;

namespace UnityCore.Service.Asset.Operation
{
    public interface IAssetOperation
    {
        int PrerequisiteCount { get; set; }

        IEnumerable<IAssetOperation> Next { get; }

        void Add(IAssetOperation operation);

        void Start();

        bool Update();

        void Complete();

        void Cancel();
    }
}
