/*
 * FromDb loads the layouts for a processo; RegistroName maps a text line to a layout name that
 * RegistroByName then resolves.
 */
namespace MelveLin.DTO.Interfaces
{
    public interface ILayoutModulo
    {
        IRegistroLayout RegistroByName(string name);
        string RegistroName(string linha);
        void FromDb(string processo);
        void FromDb(string processo, string[] nomeRegistro);
        void AddNomeRegistro(string processo, string nomeRegistro);
    }
}
