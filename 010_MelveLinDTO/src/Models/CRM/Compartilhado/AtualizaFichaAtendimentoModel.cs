/*
 * Groups several request, result and Swagger example types that carry data only, with no logic
 * beyond the example builders. The client search request and its nested criteria declare
 * DataAnnotations limits, which model validation checks before a handler runs. The update models
 * declare no attributes, so any value binds. BuscaClientesRequestModel nests
 * BuscaClientesSimplificadoModel as its criteria, and BuscarClientesResponseModel returns
 * BuscaClientesModel rows.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaFichaAtendimentoModel
    {
        public int CodigoUsuario { get; set; }

        public int FormaContato { get; set; }

        public long Contato { get; set; }

        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }

        public int Interesse { get; set; }

        /// <summary>
        /// Familia and the four fields from CodigoMarca down are nullable, so they stay null when
        /// left out, while Interesse becomes 0 when omitted.
        /// </summary>
        public int? Familia { get; set; }

        public string Modelo { get; set; }

        public string CorExterna { get; set; }

        public string CorInterna { get; set; }

        public DateTime? PrevisaoEntrega { get; set; }

        public long? CodigoMarca { get; set; }
        
        public long? CodigoModelo { get; set; }
        
        public int? AnoModelo { get; set; }
        
        public long? VersaoModelo { get; set; }
    }

    /// <summary>
    /// Every property here is a string capped by MaxLength, and null passes MaxLength, so any
    /// criterion can be omitted; an 11-character Telefone fails at the 10-character limit.
    /// </summary>
    public class BuscaClientesSimplificadoModel
    {
        [MaxLength(8)]
        public string CodigoCliente { get; set; }

        [MaxLength(70)]
        public string NomeCliente { get; set; }

        [MaxLength(18)]
        public string CPFCNPJ { get; set; }

        [MaxLength(5)]
        public string DDDTelefone { get; set; }

        [MaxLength(10)]
        public string Telefone { get; set; }
    }

    public class BuscaClientesModel
    {
        /// <summary>
        /// JsonIgnore from System.Text.Json keeps both DDD fields out of JSON written or read by
        /// that serializer, so they can be filled in code without appearing in the payload.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string DDDTelefone { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public string DDDCelular { get; set; }

        public string CodigoCliente { get; set; }

        public string NomeCliente { get; set; }

        public string Sexo { get; set; }

        public string CPFCNPJ { get; set; }

        public string Endereco { get; set; }

        public string Cidade { get; set; }

        public string Estado { get; set; }

        public string Telefone { get; set; }

        public string Celular { get; set; }

        public string TelefoneComercial { get; set; }

        public string Ramal { get; set; }

        public string Consultor { get; set; }

        public string Email { get; set; }

        public string ClienteMarca { get; set; }

        public int NroNegocio { get; set; }

    }

    public class BuscaClientesRequestModel
    {
        /// <summary>
        /// A non-nullable int is never null, so an omitted Empresa binds as 0 and passes both
        /// Required and Range(0, 999999), while 1000000 is rejected.
        /// </summary>
        [Required]
        [Range(0, 999999)]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99)]
        public int Revenda { get; set; }
        [Required]
        [MaxLength(4)]
        public string Bandeira { get; set; }
        /// <summary>
        /// Required rejects a body without a Cliente object, and the nested
        /// BuscaClientesSimplificadoModel limits are then checked too.
        /// </summary>
        [Required]
        public BuscaClientesSimplificadoModel Cliente { get; set; }
        [Required]
        public Requests.Mobile.IntervaloResultadoRequest IntervaloResultado { get; set; }
    }

    public class BuscarClientesResponseModel
    {
        /// <summary>
        /// Both initializers give a new response a non-null Resposta and an empty Clientes list, so
        /// rows can be added at once and an empty search serializes as an empty array.
        /// </summary>
        public Models.Geral.RespostaDelphiModel Resposta { get; set; } = new Models.Geral.RespostaDelphiModel();
        public System.Collections.Generic.List<BuscaClientesModel> Clientes { get; set; } = new System.Collections.Generic.List<BuscaClientesModel>();
        public bool BuscaAtendimentos { get; set; }
        public int TotalRegistros { get; set; }
    }

    /// <summary>
    /// PrevisaoEntrega uses DateTime.Now, so the Swagger sample changes each time it is built;
    /// fields left unset, such as CodigoUsuario and Familia, show 0 and null.
    /// </summary>
    public class AtualizaFichaAtendimentoModelExample : IExamplesProvider<AtualizaFichaAtendimentoModel>
    {
        public AtualizaFichaAtendimentoModel GetExamples()
        {
            return new AtualizaFichaAtendimentoModel
            {
                Contato = 351880,
                Ficha = 51,
                Empresa = 1,
                Revenda = 1,
                Interesse = 0,
                Modelo = "7P6208",
                CorExterna = "4F4F",
                PrevisaoEntrega = DateTime.Now
            };
        } 
    }

    /// <summary>
    /// Inherits Contato, Ficha, Empresa and Revenda from FiltroFichaAtendimentoModel, which is why
    /// its example can set them.
    /// </summary>
    public class AtualizaFollowUpModel : FiltroFichaAtendimentoModel
    {
        public string Comentario { get; set; }

        public int FormaContato { get; set; }

        public int CodigoUsuario { get; set; }

    }

    public class AtualizaFollowUpModelExample : IExamplesProvider<AtualizaFollowUpModel>
    {
        public AtualizaFollowUpModel GetExamples()
        {
            return new AtualizaFollowUpModel
            {
                CodigoUsuario = 0,
                FormaContato = 1,
                Contato = 351940,
                Ficha = 54,
                Empresa = 1,
                Revenda = 1,
                Comentario = "Comentario do cliente"
            };
        }
    }
}
