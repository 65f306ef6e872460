/*
 * Settings for importing an electronic catalogue into an attendance: transaction type, attendance
 * identification, the catalogue data, department code, and integer choices for which price and
 * price policy to apply.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecConfiguraImportacaoCatalogoEletronicoModel
    {
        public string TipoTransacao { get; set; }
        public DadosIdentificacaoAtendimentoModel IdentificacaoAtendimento { get; set; }
        public PecDadosImportacaoCatalogoEletronicoModel CatalogoEletronico { get; set; }
        public int CodigoDepartamento { get; set; }
        public int PrecoAConsiderar { get; set; }
        public int PoliticaPreco { get; set; }
    }
}
