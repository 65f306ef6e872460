/*
 * Plain key set of Empresa, Revenda, Contato and Funcao, with a one-character Tipo and no
 * validation attributes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoMaximoDesconto
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Funcao { get; set; }
        public char Tipo { get; set; }


    }
}
