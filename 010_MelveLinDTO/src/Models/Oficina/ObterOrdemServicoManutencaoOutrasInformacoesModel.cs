/*
 * Groups the secondary information of a service order into one object: seller data, accessories,
 * questionnaires, vehicle test, closing and reopening log, checklists and follow-up contact
 * preferences. The top class only holds references to the smaller classes below. The lists are
 * declared with ? and are not initialised, so test them for null before iterating. CheckList is
 * reused both at the top level and inside TesteVeiculo. AtualizaVendedoresAgregados is not
 * referenced by any other class here.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoManutencaoOutrasInformacoesModel
    {
        public Vendedores Vendedores { get; set; }
        public List<AcessoriosVeiculosModel>? Acessorios { get; set; }
        public List<Questionarios>? Questionarios { get; set; }
        public TesteVeiculo TesteVeiculo { get; set; }
        public LogOS LogOS { get; set; }
        public List<CheckList>? CheckList { get; set; }
        public PrioridadeAcompanhamentoPosServico PrioridadeAcompanhamentoPosServico { get; set; }
    }

    public class Vendedores
    {
        public int Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public int Departamento { get; set; }
        public string NomeDepartamento { get; set; }
        /// <summary>
        /// Agregados nests inside a seller entry, giving each seller its own list of code and name
        /// pairs.
        /// </summary>
        public List<Agregados>? Agregados { get; set; }
    }

    public class Agregados
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }

    public class AtualizaVendedoresAgregados
    {
        /// <summary>
        /// The selection arrives as one string rather than a list, and its format is not defined by
        /// this class.
        /// </summary>
        public string VendedoresSelecionados { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
    }

    public class Questionarios
    {
        public DateTime? DtaResposta { get; set; }
        public string DesQuestionario { get; set; }
    }

    public class TesteVeiculo
    {
        public DateTime? DtaInicioTeste { get; set; }
        public DateTime? DtaFinalTeste { get; set; }
        public string UsuResponsavelTeste { get; set; }
        public List<CheckList>? CheckList { get; set; }
    }

    /// <summary>
    /// Each closing, cancellation or reopening event is a pair of user string and nullable date,
    /// and the date is null when none is set.
    /// </summary>
    public class LogOS
    {
        public string UsuFechamentoExt { get; set; }
        public DateTime? DtaFechamentoExt { get; set; }
        public string UsuFechamentoGar { get; set; }
        public DateTime? DtaFechamentoGar { get; set; }
        public string UsuFechamentoRev { get; set; }
        public DateTime? DtaFechamentoRev { get; set; }
        public string UsuFechamentoInt { get; set; }
        public DateTime? DtaFechamentoInt { get; set; }
        public string UsuFechamentoFranquia { get; set; }
        public DateTime? DtaFechamentoFranquia { get; set; }
        public string UsuCancelamentoOs { get; set; }
        public DateTime? DtaCancelamentoOs { get; set; }
        public string UsuReaberturaOs { get; set; }
        public DateTime? DtaReaberturaOs { get; set; }
    }

    public class CheckList
    {
        public DateTime? DtaRealizacao { get; set; }
        public string Nome { get; set; }
    }

    public class PrioridadeAcompanhamentoPosServico
    {
        public string Acompanhamento { get; set; }
        public DateTime? MelhorHorario { get; set; }
        public string MelhorPeriodo { get; set; }
        /// <summary>
        /// Phone numbers, area codes and MelhorTelefone are all ints, so each reads 0 when absent.
        /// </summary>
        public int MelhorTelefone { get; set; }
        public string NomeContato { get; set; }
        public int ddd1 { get; set; }
        public int Telefone1 { get; set; }
        public int ddd2 { get; set; }
        public int Telefone2 { get; set; }
        public int ddd3 { get; set; }
        public int Telefone3 { get; set; }
    }
}
