namespace MelveLin.DTO.Models.Pecas
{
    public class PecaClassificadosModel
    {
        public enum Anuncio
        {
            /// <summary>
            /// Numbering starts at 1, so the default value 0 matches no named member.
            /// </summary>
            PecaDeLista = 1,
            ForaDeLista,
            Necessidade
        };

        public Anuncio TipoAnuncio { get; set; }

        public double? QuantidadeAnuncio { get; set; }

        public double? ValorUnitario { get; set; }

        public double? PercentualDesconto { get; set; }

        public char Transmitido { get; set; }
    }
}
