/*
 * Service for service-order types over a module it creates itself, with no context injection and
 * no transaction parameters. It reads records by id or by code, creates records after a
 * duplicate-code check, updates them, builds a selection grid, and verifies that a type is not
 * inactive. The two VerificarTipoOrdemServico overloads differ only in the lookup they use: by id
 * through ObterRegistroScaCadTipoOrdemServico, or by code through
 * ObterRegistroScaCadTipoOrdemServicoCod.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCadTipoOrdemServicoService
    {
        /// <summary>
        /// The field initialiser builds the module with its parameterless constructor, one per
        /// service instance.
        /// </summary>
        private readonly ScaCadTipoOrdemServicoModulo bdModulo = new();
        /// <summary>
        /// Selection options are read only from the filter instance passed to
        /// SelRegistroScaCadTipoOrdemServico.
        /// </summary>
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }

        public List<ScaCadTipoOrdemServicoModel> ObterListaScaCadTipoOrdemServico()
        {
            return bdModulo.ObterListaScaCadTipoOrdemServico();
        }
        public ScaCadTipoOrdemServicoModel ObterRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaCadTipoOrdemServico(identificadorRegistro);
        }

        public ScaCadTipoOrdemServicoModel ObterRegistroScaCadTipoOrdemServicoCod(ScaCadTipoOrdemServicoCodModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaCadTipoOrdemServicoCod(identificadorRegistro);
        }

        public string CriaRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoModel registro)
        {
            // Throws before the insert when the code already exists, so only new codes are
            // written.
            ValidaCodigoTipoOrdemServico(registro.CodTipoOrdemServico);
            return bdModulo.CriaRegistroScaCadTipoOrdemServico(registro);
        }

        public string AlteraRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoModel registro, ScaCadTipoOrdemServicoBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaCadTipoOrdemServico(registro, identificadorRegistro);
        }

        public SelRegistro SelRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoService filtro)
        {
            // The key field "Código Tipo Ordem Serviço" is also the first entry of Colunas.
            // Selections use "," as the record separator, and the selector is executed before it
            // is returned.
            SelRegistro selRegistro = new()
            {
                Colunas = new string[] { "Código Tipo Ordem Serviço", "Descrição", "Situação" },
                fCampoChave = "Código Tipo Ordem Serviço",
                fCampoDescricao = "Descrição",
                fSeparadorRegistro = ",",
                fCommandText = bdModulo.SelRegistroScaCadTipoOrdemServico(),
                fIndice = 0,
                fChaveTipoString = true,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }

        private void ValidaCodigoTipoOrdemServico(string codTipoOrdemServico)
        {
            // Any non-empty lookup result is taken as an existing code, and the create is rejected
            // with code 412.
            if (!string.IsNullOrEmpty(bdModulo.PesquisaCodTipoOrdemServico(codTipoOrdemServico)))
            {
                throw new BeltaroException("Código de tipo de ordem de serviço já cadastrado, verificar código", null, 412);
            }
        }

        public void VerificarTipoOrdemServico(int idTipoOrdemServico)
        {
            ScaCadTipoOrdemServicoBaseModel idRegistro = new() { IdTipoOrdemServico = idTipoOrdemServico };
            ScaCadTipoOrdemServicoModel cadtpos = ObterRegistroScaCadTipoOrdemServico(idRegistro);
            // Reads Situacao from the record found by id and throws only for an exact 'I'; any
            // other value passes.
            if (cadtpos.Situacao == 'I')
            {
                throw new BeltaroException("Tipo de Ordem de Serviço está inativo. Favor verificar o código.", null, 412);
            }
        }

        public void VerificarTipoOrdemServico(string codTipoOrdemServico)
        {
            ScaCadTipoOrdemServicoCodModel codRegistro = new() { CodTipoOrdemServico = codTipoOrdemServico };
            ScaCadTipoOrdemServicoModel cadtpos = ObterRegistroScaCadTipoOrdemServicoCod(codRegistro);
            // Same rule for the record found by code: an exact 'I' raises, and any other value
            // passes.
            if (cadtpos.Situacao == 'I')
            {
                throw new BeltaroException("Tipo de Ordem de Serviço está inativo. Favor verificar o código.", null, 412);
            }
        }
    }
}
