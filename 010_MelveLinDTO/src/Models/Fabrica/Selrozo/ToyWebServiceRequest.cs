using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Encapsula as informações do cabeçalho do web service
    /// </summary>
    public class ToyWebServiceHeader
    {
        /// <summary>
        /// Recebe a CNPJ da empresa
        /// </summary>
        public string DealerNumber { get; set; }
        /// <summary>
        /// Recebe a versão do sistema
        /// </summary>
        public string Build { get; set; }
        /// <summary>
        /// Recebe o ambiente: Produção ou Homologação
        /// </summary>
        public string Environment { get; set; }
        /// <summary>
        /// Recebe o Service Pack do sistema
        /// </summary>
        public string ServicePack { get; set; }
        /// <summary>
        /// Recebe se é sistema TSW ou não
        /// </summary>
        public string TSW { get; set; }
        /// <summary>
        /// Recebe se é integração sisdia ou não
        /// </summary>
        public string Sisdia { get; set; }
        /// <summary>
        /// Recebe a data de instalação
        /// </summary>
        public string InstallationDate { get; set; }
        /// <summary>
        /// Recebe a versão do banco de dados
        /// </summary>
        public string DataBaseVersion { get; set; }
    }

    /// <summary>
    /// Base do model de request da Selrozo
    /// </summary>
    public class uCarTokenModelRequest
    {
        /// <summary>
        /// The header fields are all strings, so flags and dates travel exactly as written, with no
        /// parsing here.
        /// </summary>
        public ToyWebServiceHeader Header { get; set; }
        public DadosUsuarioToken User { get; set; }
    }

    /// <summary>
    /// Filtros do request do uCarToken
    /// </summary>
    public class uCarTokenModelFiltro
    {
        /// <summary>
        /// These three ids pick the company, dealership and user for the token request. Zero is a
        /// valid int default, so an unset filter is not null.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }

    /// <summary>
    /// This adds the factory evaluation code to the token filter, and every base filter field still
    /// applies.
    /// </summary>
    public class uCarTokenAlteracaoModelFiltro : uCarTokenModelFiltro
    {
        /// <summary>
        /// The string is passed through as given. Nothing here checks its format or whether it is
        /// empty.
        /// </summary>
        public string AvaliacaoFabrica { get; set; }
    }
}
