/*
 * ProcessoReferenciadoModel adds a referenced process number, its origin and concession-act codes,
 * and housing-check texts to the attendance identification. SelRegistroProcessoRerenciadoModel
 * extends BuscaSelRegistro with optional Empresa, Revenda and Usuario.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ProcessoReferenciadoModel : DadosIdentificacaoAtendimentoModel
    {
        public string NumeroProcesso { get; set; }

        /// <summary>
        /// Null passes; a set code must fall between 0 and 99999999.
        /// </summary>
        [Range(0, 99999999)]
        public int? OrigemProcesso { get; set; }

        [Range(0, 99999999)]
        public int? TipoAtoConcessorio { get; set; }

        public string CodigoChequeMoradia { get; set; }

        public string ObservacaoChequeMoradia { get; set; }

        public string DescAbreviadaChequeMoradia { get; set; }
    }

    public class SelRegistroProcessoRerenciadoModel: BuscaSelRegistro
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Usuario { get; set; }
    }
}
