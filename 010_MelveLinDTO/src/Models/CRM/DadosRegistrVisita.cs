/*
 * Extends RegistroVisitaModel with the contact's activity branches, role and phone and email, then
 * a set of single-character flags. It also adds free-text suggestions and complaints for vehicles,
 * technical assistance, parts and finance, and five nullable lists of fleet, investment,
 * equipment, expected sale and competitor entries. It only adds fields and has no behaviour.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.CRM
{
    public class DadosRegistrVisita : RegistroVisitaModel
    {
        public string? RamoAtividade1 { get; set; }
        public string? RamoAtividade2 { get; set; }
        public string? SubRamoAtividade1 { get; set; }
        public string? SubRamoAtividade2 { get; set; }
        public string? Cargo { get; set; }
        public string? Telefone { get; set; }
        public string? Celular { get; set; }
        public string? Email { get; set; }
        /// <summary>
        /// The char flags read '\0' when never assigned, which is the default for char, so a
        /// consumer must treat that character as unset.
        /// </summary>
        public char ContatoPreenchido { get; set; }
        public char FrotaRevisada { get; set; }
        public char ClienteConfirmado { get; set; }
        public char IntencaoInvestir { get; set; }
        public char InfoConcorrentes { get; set; }
        public char AcaoPreenchimento { get; set; }
        public string? SugestaoVeiculos { get; set; }
        public string? SugestaoAssistenciaTecnica { get; set; }
        public string? SugestaoPecas { get; set; }
        public string? SugestaoFinanceiro { get; set; }
        public string? ReclamacaoVeiculos { get; set; }
        public string? ReclamacaoAssistenciaTecnica { get; set; }
        public string? ReclamacaoPecas { get; set; }
        public string? ReclamacaoFinanceiro { get; set; }
        /// <summary>
        /// None of the lists is created here, so each stays null until assigned and must be checked
        /// before iterating.
        /// </summary>
        public List<FichaSeguimtnoRegistroVisitaModel>? ListaFrota { get; set; }
        public List<ClienteInvestimentoVisitaModel>? ListaInvestimento { get; set; }
        public List<EquipamentoClienteVisitaModel>? ListaEquipamento { get; set; }
        public List<VendaPrevistaVisitaModel>? ListaVendaPrevista { get; set; }
        public List<ClienteConcorrenteVisitaModel>? ListaConcorrente { get; set; }

    }
}
