using MelveLin.DTO.Interfaces;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Value of one field of a layout record (RegistroLayout.FieldByName), typed as the first caller
    /// asked for it; RegistroLayout reads Value when it writes the line.
    /// </summary>
    public class FieldRegistro<T> : IFieldRegistro<T>
    {
        public T Value { get; set; }
    }
}
