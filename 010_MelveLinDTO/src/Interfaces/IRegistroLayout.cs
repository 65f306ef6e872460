/*
 * A layout record: its raw line, plus fields looked up by name, either typed or dynamic.
 */
namespace MelveLin.DTO.Interfaces
{
    public interface IRegistroLayout
    {
        string Linha { get; }
        IFieldRegistro<T> FieldByName<T>(string name);
        IFieldRegistro<dynamic> FieldByName(string name);
    }
}
