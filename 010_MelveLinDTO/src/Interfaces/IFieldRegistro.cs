/*
 * Wraps one typed value of a layout record, readable and writable.
 */
namespace MelveLin.DTO.Interfaces
{
    public interface IFieldRegistro<T>
    {
        T Value { get; set; }
    }
}
