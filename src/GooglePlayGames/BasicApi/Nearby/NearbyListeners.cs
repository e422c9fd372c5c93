/*
 * Declares two listener contracts. One receives messages and disconnect notices for each remote
 * endpoint id; the other receives notices when endpoints are found or lost.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Nearby {
    public interface IMessageListener {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    public interface IDiscoveryListener {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);
        void OnEndpointLost(string lostEndpointId);
    }
}
