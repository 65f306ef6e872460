/*
 * Models for lead campaigns: the campaign row, its grid view with prospect and sheet counts, a
 * per-seller breakdown, the payload read from the leads API, and query filters. Inheritance layers
 * them: GridToyCampanhaModel adds totals to the base row, and VendedorToyCampanhaModel adds the
 * seller list on top of both. ToyCampanhaClientes instead attaches the imported clients to a base
 * campaign for the import routine.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Campanha { get; set; }
        public string DesCampanha { get; set; }
        public int OrigemTrafego { get; set; }
        public  DateTime DtaCriacao { get; set; }
        public string NewLeadId { get; set; }
    }

    public class GridToyCampanhaModel:ToyCampanhaModel
    {
        public string DesOrigemTrafego { get; set; }
        public int QtdProspeccoesPendentes { get; set; }
        public int QtdFichasGeradas { get; set; }
        public int QtdTotal { get; set; }
    }

    public class VendedorToyCampanhaModel : GridToyCampanhaModel
    {
        /// <summary>
        /// No constructor creates this list, so it stays null until something fills it.
        /// </summary>
        public List<VendedorToyCampanhaClienteModel> Vendedores { get; set; }
    }
    /// <summary>
    /// Classes que representam os campos retornado pelo endpoint de leitura de fichas da API de leads
    /// </summary>

    public class ResultToyCampanhaDadosModel
    {
        public ToyCampanhaDadosResponseModel Campanha { get; set; }
        public string MensagemErro { get; set; }
        public string MensagemErroRetorno { get; set; }
    }
    public class ToyCampanhaDadosResponseModel
    {
        public List<ToyCampanhaItensModel> Items { get; set; }
    }
    public class ToyCampanhaItensModel
    {
        public int DealerNumber { get; set; }
        public string OfertaId { get; set; }
        public string OfertaDesc { get; set; }
        public string Tipo { get; set; }
        public string CodigoMidiaAtracao { get; set; }
        public string NomeMidiaAtracao { get; set; }

        /// <summary>
        /// The CPF is held as a number, so leading zeros are not kept and must be restored with
        /// padding when shown as text.
        /// </summary>
        public long ClienteCPF { get; set; }
        public string ClienteNome { get; set; }
        public string ClienteTel { get; set; }

        public string ClienteMobile { get; set; }

        public string ClienteMail { get; set; }
        public long VendedorCPF { get; set; }
    }

    /// <summary>
    /// Classe que representa a campanha e os clientes da campanha, será usada na rotina de importação.
    /// </summary>
    public class ToyCampanhaClientes : ToyCampanhaModel
    {
        public List<ImportacaoToyCampanhaClienteModel> Clientes { get; set; }
    }
    /// <summary>
    /// Classes de filtros
    /// </summary>
    public class FiltrosToyCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// The nullable campaign and dates let a filter leave them out, while OrigemTrafego is a
        /// plain int and defaults to 0 when it is not sent.
        /// </summary>
        public long? Campanha { get; set; }
        public string DesCampanha { get; set; }
        public int OrigemTrafego { get; set; }
        public DateTime? DtaIni { get; set; }
        public DateTime? DtaFim { get; set; } 
    }
    public class FiltrosVendedoresToyCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Campanha { get; set; }
    }
}
