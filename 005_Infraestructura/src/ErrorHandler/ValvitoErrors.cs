/*
 * Error codes with fixed numeric values, where None is 0.
 */
namespace Infraestructura.ErrorHandler;

public enum ValvitoErrors
{
    None = 0,
    CheckDatabase = 1,
    InvalidParameters = 2,

    LastValvitoErrors = 100,
}
