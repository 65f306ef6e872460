using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum EnumAtivoInativoTodos
    {
        [Description("A")] Ativo,

        [Description("I")] Inativo,

        [Description("T")] Todos
    }
}
