using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosStatusBancosEnum
    {
        [Description("Ativo")]      Ativo,      //0
        [Description("Inativo")]    Inativo,    //1
        [Description("Todos")]      Todos       //2
    }
}
