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
            Necessidade,
            // code made out: no file shows it; set to the database's value
            /// <summary>
            /// Anúncio já transmitido (FOR_BOLSA_ITEM.TRANSMITIDO = 'S').
            /// </summary>
            EletronicaFiscal
        };

        public Anuncio TipoAnuncio { get; set; }

        public double? QuantidadeAnuncio { get; set; }

        public double? ValorUnitario { get; set; }

        public double? PercentualDesconto { get; set; }

        public char Transmitido { get; set; }
    }
}
