using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum StatusAtivoInativoTodos
    {
        [Description("Ativo")]
        Ativo = 0,
        [Description("Inativo")]
        Inativo = 1,
        [Description("Todos")]
        Todos = 2
    }
}
