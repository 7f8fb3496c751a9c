/*
 * Outcome codes for cloud requests, from success through distinct failure kinds.
 */
namespace Perception.Cloud.Interfaces
{
    public enum CloudResult
    {
        SUCCESS,
        BAD_SAS_TOKEN,
        BAD_REQUEST,
        UNAUTHORIZED,
        FORBIDDEN,
        NOT_FOUND,
        UNKNOWN,
        UNKNOWN_SERVER_ERROR
    }
}
