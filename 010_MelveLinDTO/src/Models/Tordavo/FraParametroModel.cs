/*
 * Describes a full FraParametro record: the inherited key, a default brand and nullable default
 * group, the Azure Functions URL and key, client id, secret and grant type in a plain and a V1
 * set, Mercadoid, page size, and a block of Peca* and Especificacao* strings.
 * FraParametroUpdateModel copies each property one by one, so a property added here is left out of
 * updates until it is also copied there.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraParametroModel : FraParametroBaseModel
    {
        public string MarcaPadrao { get; set; }
        /// <summary>
        /// GrupoPadrao is the only nullable value type here, so unlike the int keys it can be left
        /// unset rather than defaulting to 0.
        /// </summary>
        public int? GrupoPadrao { get; set; }
        public string EspecificacaoIdEan { get; set; }
        public string Ativo { get; set; }
        public string AzureFunctionsKey { get; set; }
        public string AzureFunctionsUrl { get; set; }
        public string ClientId { get; set; }
        public string ClientIdV1 { get; set; }
        public string ClientSecret { get; set; }
        public string ClientSecretV1 { get; set; }
        public int Empresa { get; set; }
        public string EspecificacaoIdNcm { get; set; }
        public string GrantType { get; set; }
        public string GrantTypeV1 { get; set; }
        public string Mercadoid { get; set; }
        public string PageSizeConsultaApi { get; set; }
        public string PecCodSegmentoNcm { get; set; }
        public string PecaCategoria { get; set; }
        public string PecaCodigoTributacaoE { get; set; }
        public string PecaCodigoTributacaoS { get; set; }
        public string PecaDescricao { get; set; }
        public string PecaGrupo { get; set; }
        public string PecaGrupoDesconto { get; set; }
        public string PecaMarca { get; set; }
        public string PecaPeso { get; set; }
        public string PecaPreco { get; set; }
        public string PecaQtd { get; set; }
        public int Revenda { get; set; }
    }
}
