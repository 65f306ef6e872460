/*
 * Client registration data: identity, address, phones, activity branches and contact channels. It
 * also holds four child lists, of contact people, follow-up sheets, investments and competitors,
 * typed from the Faturamento and Oficina models.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Mobile
{
    public class MaquinaMobileClienteModel
    {
        public int Cliente { get; set; }

        public string Nome { get; set; }

        /// <summary>
        /// Tipo is a char and reads '\0' when unset.
        /// </summary>
        public char Tipo { get; set; }

        public string Cep { get; set; }

        public string TipoVia { get; set; }

        public string Endereco { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        public string Cidade { get; set; }

        public string Uf { get; set; }

        /// <summary>
        /// Only the extension is nullable. An unset phone or area code reads 0, not null, so 0 is
        /// what callers must treat as absent.
        /// </summary>
        public int? RamalTelefone { get; set; }

        public int DddTelefone { get; set; }

        public long Telefone { get; set; }

        public int DddCelular { get; set; }

        public long Celular { get; set; }

        public string RamoAtividade1 { get; set; }

        public string SubRamoAtividade1 { get; set; }

        public string RamoAtividade2 { get; set; }

        public string SubRamoAtividade2 { get; set; }

        public string Email { get; set; }

        public string HomePage { get; set; }

        public string DescricaoOperacoes { get; set; }

        public DateTime? DtaConfirmacao { get; set; }

        /// <summary>
        /// All four lists start empty, so Add works at once. Their setters are public, so an
        /// assignment or a deserialized payload can still replace them with null.
        /// </summary>
        public List<FatClienteContatoSimplesModel> PessoasContato { get; set; } = new List<FatClienteContatoSimplesModel>();

        public List<OfiFichaSeguimentoSimplesModel> FichasSeguimento { get; set; } = new List<OfiFichaSeguimentoSimplesModel>();

        public List<FatClienteInvestimentoSimplesModel> Investimentos { get; set; } = new List<FatClienteInvestimentoSimplesModel>();

        public List<FatClienteConcorrenteModel> Concorrentes { get; set; } = new List<FatClienteConcorrenteModel>();

    }
}
