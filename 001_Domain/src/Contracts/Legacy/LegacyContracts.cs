using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace Domain.Contracts.Legacy
{
    public interface IJsonSerializer
    {
        string Serialize(object value);
    }

    public interface IJsonDeserializer<T>
    {
        T Deserialize(string json);
    }

    public interface IUpdateInfoRepository
    {
        UniTask<UpdateInfo> Get();
    }
}
