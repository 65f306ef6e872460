/*
 * A titled decimal value. Clone is shallow, but a string and a decimal cannot be changed in place,
 * so a clone can be edited without touching the source.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaTabelaDeDadosItemModel : ICloneable
    {
        public string Titulo { get; set; }
        public decimal Valor { get; set; }

        public object Clone() => MemberwiseClone();
    }
}
