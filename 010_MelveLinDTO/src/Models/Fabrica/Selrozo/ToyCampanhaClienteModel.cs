using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// A campaign lead. Cpf is stored as long, so leading zeros are lost and must be padded back
    /// when it is shown.
    /// </summary>
    public class ToyCampanhaClienteModel
    {
        public long CampanhaClienteId { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Campanha { get; set; }
        public int Vendedor { get; set; }
        public int OrigemTrafego { get; set; }
        public string NomeCliente { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public long Cpf { get; set; }
        /// <summary>
        /// A char flag, with '\0' as the default when it is unset.
        /// </summary>
        public char TipoInteresse { get; set; }
        public DateTime DtaCriacao { get; set; }
        /// <summary>
        /// Null until a ficha has been generated for the lead.
        /// </summary>
        public long? Ficha { get; set; }
    }

    public class GridToyCampanhaClienteModel : ToyCampanhaClienteModel
    {
        public string DesCampanha { get; set; } 
        /// <summary>
        /// Tied to the lead only for the grid. It is not part of the base lead record.
        /// </summary>
        public int UsuarioEncaminhado { get; set; } 
        public string UsuarioEncaminhadoNome { get; set; }
        public string DesOrigemTrafego { get; set; }
        public string DesTipoInteresse { get; set; }
    }

    /// <summary>
    /// Classe para receber importação da lead que chega a partir do endpoint de leitura de fichas da API de leads
    /// </summary>
    public class ImportacaoToyCampanhaClienteModel : ToyCampanhaClienteModel
    {
        /// <summary>
        /// The salesperson arrives as a CPF from the leads API and must be resolved to a Vendedor
        /// id before saving.
        /// </summary>
        public long VendedorCPF { get; set; }
    }

    /// <summary>
    /// Classe que representa um vendedor, usada no GET e Grid para receber prospecções
    /// </summary>
    public class VendedorToyCampanhaClienteModel
    {
        public int Vendedor { get; set; }
        public string VendedorNome { get; set; }
        
        /// <summary>
        /// The property name is shortened in code, but the JSON name stays
        /// VendedorQtdProspeccoesPendentes, so renaming it in C# does not change the wire format.
        /// </summary>
        [JsonProperty("VendedorQtdProspeccoesPendentes")]
        public int VendedorQtdProspPendentes { get; set; }
        public int VendedorQtdFichasGeradas { get; set; }
        /// <summary>
        /// Misspelled name; it is bound as written.
        /// </summary>
        public int VededorQtdTotal { get; set; }
    }

    /// <summary>
    /// Classe usada para atualizar o número da ficha no método AtualizarAsync 
    /// </summary>
    public class ToyCampanhaClienteFichaUpdateModel
    {
        public long CampanhaClienteId { get; set; }
        /// <summary>
        /// An int here, while ToyCampanhaClienteModel.Ficha is long?, so values beyond the int
        /// range cannot be passed through this update.
        /// </summary>
        public int NumeroDaFicha { get; set; }
    }

    /// <summary>
    /// Classe de filtros
    /// </summary>
    public class FiltrosToyCampanhaClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Interesse { get; set; }
        /// <summary>
        /// Null dates leave that end of the period unbounded.
        /// </summary>
        public DateTime? DtaIni { get; set; }
        public DateTime? DtaFim { get; set; }
    }

    /// <summary>
    /// Classe de modelo de vendedores para preencher o CRUD
    /// </summary>
    public class FatVendedorCampanhaModel
    {
        public int Usuario { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>
    /// Classe que representa os dados cadastrais do cliente no método ClienteDadosCadastraisAsync
    /// </summary>

    public class DadosClienteCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string NomeCliente { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public long Cpf { get; set; }

    }
}
