namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaTabelaDeDadosItemModel
    {
        public string Titulo { get; set; }
        public decimal Valor { get; set; }
    }
}
