/*
 * Service for warranty types that maps request objects onto the data model before calling the
 * module, and adds creation, update, deletion, a selection grid and several status checks. On
 * creation it takes the next id from FuncoesGerais, stamps an inactivation time when the requested
 * situation is 'I', rejects duplicate codes and then inserts. Status checks load a record by id or
 * by code and throw for inactive types. The contract check requires both a maintenance contract
 * and a goodwill value before returning the result. Module calls receive the caller's optional
 * transaction.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCadTipoGarantiaService : BaseModulo
    {
        private readonly ScaCadTipoGarantiaModulo bDModulo;
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }

        public ScaCadTipoGarantiaService() : this(null) { }

        public ScaCadTipoGarantiaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from the base's DbContext property, so the parameterless constructor defers
            // the context choice to BaseModulo.
            bDModulo = new ScaCadTipoGarantiaModulo(DbContext);
        }

        public List<ScaCadTipoGarantiaModel> ObterListaScaCadTipoGarantia(IDbTransaction transaction = null)
        {
            return bDModulo.ObterListaScaCadTipoGarantia(transaction);
        }

        public ScaCadTipoGarantiaModel ObterRegistroScaCadTipoGarantia(ScaCadTipoGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bDModulo.ObterRegistroScaCadTipoGarantia(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Both lookups call the same module method name, and the model type chosen (id model or
        /// code model) decides which overload runs.
        /// </summary>
        public ScaCadTipoGarantiaModel ObterRegistroScaCadTipoGarantiaCod(ScaCadTipoGarantiaCodModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bDModulo.ObterRegistroScaCadTipoGarantia(identificadorRegistro, transaction);
        }

        public ScaTipoContratoServicoGarantiaResult ObterTipoContratoServicoGarantia(string CodTipoGarantia, IDbTransaction transaction = null)
        {
            return bDModulo.ObterTipoContratoServicoGarantia(CodTipoGarantia, transaction);
        }

        public int ObterIdTipoGarantia(string codTipoGarantia, IDbTransaction transaction = null)
        {
            return bDModulo.ObterIdTipoGarantia(codTipoGarantia, transaction);
        }

        public string CriaRegistroScaCadTipoGarantia(ScaCadTipoGarantiaCriaRegistroRequest registroResponse, IDbTransaction transaction = null)
        {
            FuncoesGerais funcoes = new();
            // The next id comes from BuscaProximoNumero using the table and column names given
            // here; the transaction parameter is not passed to this call.
            int proximoNumero = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_TIPO_GARANTIA", "ID_TIPO_GARANTIA", 1, "", 0);
            ScaCadTipoGarantiaModel novoRegistro = new()
            {
                CodTipoGarantia = registroResponse.CodTipoGarantia,
                Descricao = registroResponse.Descricao,
                Situacao = registroResponse.Situacao,
                IdTipoGarantia = proximoNumero
            };
            // Situacao is compared through its uppercased string form, so a lowercase 'i' also
            // counts as inactive. DtaInativacao then gets the local current time, and otherwise it
            // keeps the model's default.
            if (registroResponse.Situacao.ToString().ToUpper().Equals("I"))
            {
                novoRegistro.DtaInativacao = DateTime.Now;
            }
            // The duplicate-code check throws before the insert, so a taken code writes nothing.
            ValidaCodigoCadTipoGarantia(novoRegistro.CodTipoGarantia, transaction);

            return bDModulo.CriaRegistroScaCadTipoGarantia(novoRegistro, transaction);
        }

        public string AlteraRegistroScaCadTipoGarantia(ScaCadTipoGarantiaUpdateRegistroRequest registroResponse, IDbTransaction transaction = null)
        {
            ScaCadTipoGarantiaModel novosDadosRegistro = new()
            {
                CodTipoGarantia = registroResponse.CodTipoGarantia,
                Descricao = registroResponse.Descricao,
                Situacao = registroResponse.Situacao,
                IdTipoGarantia = registroResponse.IdTipoGarantia
            };
            // The identifier and the new data carry the same IdTipoGarantia from the request, so
            // the update targets the record whose id is being written.
            ScaCadTipoGarantiaBaseModel identificadorRegistro = new()
            {
                IdTipoGarantia = registroResponse.IdTipoGarantia
            };
            // Re-stamps DtaInativacao with the current local time on every update that sends 'I',
            // not just on the first inactivation.
            if (registroResponse.Situacao.ToString().ToUpper().Equals("I"))
            {
                novosDadosRegistro.DtaInativacao = DateTime.Now;
            }

            return bDModulo.AlteraRegistroScaCadTipoGarantia(novosDadosRegistro, identificadorRegistro, transaction);
        }

        public string ExcluiRegistroScaCadTipoGarantia(int IdTipoGarantia, IDbTransaction transaction = null)
        {
            return bDModulo.ExcluiRegistroScaCadTipoGarantia(IdTipoGarantia, transaction);
        }

        public object SelRegistroScaCadTipoGarantia(ScaCadTipoGarantiaService filtro)
        {
            // The filter is another instance of this service; its MultiplaEscolha and Selecionados
            // feed the selector, which is executed before being returned as object.
            SelRegistro selRegistro = new()
            {
                fChaveTipoString = true,
                fCampoChave = "Cod Tipo Garantia",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = bDModulo.SelRegistroScaCadTipoGarantia(),
                Colunas = new string[] { "Cod Tipo Garantia", "Descrição", "Situação" },
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }

        private void ValidaCodigoCadTipoGarantia(string codTipoGarantia, IDbTransaction transaction = null)
        {
            // A non-empty lookup result is treated as an existing code and aborts with code 412.
            if (!string.IsNullOrEmpty(bDModulo.PesquisaCodTipoGarantia(codTipoGarantia, transaction)))
            {
                throw new BeltaroException("Código de tipo de garantia já cadastrado, verificar código", null, 412);
            }
        }

        public void VerificaTipoGarantia(int idTipoGarantia, IDbTransaction transaction = null)
        {
            ScaCadTipoGarantiaBaseModel idRegistro = new() { IdTipoGarantia = idTipoGarantia };
            ScaCadTipoGarantiaModel cadTipoGarantia = ObterRegistroScaCadTipoGarantia(idRegistro, transaction);
            // The id-based check reads Situacao from the loaded record directly, with an exact 'I'
            // comparison.
            if (cadTipoGarantia.Situacao == 'I')
            {
                throw new BeltaroException("Tipo de Garantia está inativo. Favor verificar o código", null, 412);
            }
        }

        public void VerificaTipoGarantia(string codTipoGarantia, IDbTransaction transaction = null)
        {
            ScaCadTipoGarantiaCodModel codRegistro = new() { CodTipoGarantia = codTipoGarantia };
            ScaCadTipoGarantiaModel cadTipoGarantia = ObterRegistroScaCadTipoGarantiaCod(codRegistro, transaction);
            // Through the null-conditional, an unknown code passes, and only a found record marked
            // 'I' raises.
            if (cadTipoGarantia?.Situacao == 'I')
            {
                throw new BeltaroException("Tipo de Garantia está inativo. Favor verificar o código", null, 412);
            }
        }

        public ScaTipoContratoServicoGarantiaResult VerificaTipoContratoServicoGarantia(string CodTipoGarantia, IDbTransaction transaction = null)
        {
            ScaTipoContratoServicoGarantiaResult tpContratoServicoGarantia = ObterTipoContratoServicoGarantia(CodTipoGarantia, transaction);
            // The contract is checked before goodwill, so when both are missing the contract error
            // is reported. A result is returned only when both fields are non-empty.
            if (string.IsNullOrEmpty(tpContratoServicoGarantia.ScaContratoManutencao))
            {
                throw new BeltaroException("Contrato de Manutenção não especificado para este Tipo de Garantia", null, 412);
            }
            if (string.IsNullOrEmpty(tpContratoServicoGarantia.GoodWill))
            {
                throw new BeltaroException("Good Will não especificado para este Tipo de Garantia", null, 412);
            }
            return tpContratoServicoGarantia;
        }
    }
}
