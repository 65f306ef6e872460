/*
 * Lists a mechanic's standing, from Normal at 0 through vacation, dismissal, absence, course and
 * training, numbered 0 to 5 with no gaps.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums.OfiMecanico
{
    public enum StatusMecanico
    {
        [Description("Normal")]
        Normal = 0,

        [Description("Férias")]
        Ferias = 1,

        [Description("Demitido")]
        Demitido = 2,

        [Description("Falta")]
        Falta = 3,

        [Description("Curso")]
        Curso = 4,

        [Description("Treinamento")]
        Treinamento = 5
    }
}
