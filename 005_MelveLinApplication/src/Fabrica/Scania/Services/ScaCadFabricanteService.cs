/*
 * Maintains manufacturer records through ScaCadFabricanteModulo and supplies the checks other
 * services rely on, such as VerificarFabricante used by ScaCadConjuntoGarantiaService. Create and
 * update first work out the inactivation date from the status. Create then rejects a duplicate
 * code, while update instead requires the linked client to meet the rules for a manufacturer. Two
 * lookup grids expose the list with and without CNPJ.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Classe campo ScaCadFabricanteService.
    /// Data: 21/03/2017.
    /// Mapa: CANDG_1157. 
    /// Criação classe.
    /// </summary>
    public class ScaCadFabricanteService : BaseModulo
    {
        #region Atributos
        /// <summary>
        /// This instance is created with each service, and every data call here goes through it.
        /// </summary>
        private ScaCadFabricanteModulo modulo = new ScaCadFabricanteModulo();
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; } 
        #endregion

        #region Métodos Gerados Manualmente
        public List<ScaCadFabricanteModel> ObterListaScaCadFabricante(System.Data.IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaCadFabricante(transaction: transaction);
        }

        public List<ScaCadFabricanteResult> ObterListaInfoCliente(System.Data.IDbTransaction transaction = null)
        {
            return modulo.ObterListaInfoCliente(transaction: transaction);
        }

        public ScaCadFabricanteModel ObterRegistroScaCadFabricante(ScaCadFabricanteBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaCadFabricante(identificadorRegistro, transaction: transaction);
        }

        public string CriaRegistroScaCadFabricante(ScaCadFabricanteModel registro, System.Data.IDbTransaction transaction = null)
        {
            // The inactivation date is set before the duplicate check, so it is already worked out
            // when the insert runs.
            registro.DtaInativacao = VerificaDataInativacao(registro);
            ValidaCodigoCadFabricante(registro.CodFabricante);
            return modulo.CriaRegistroScaCadFabricante(registro, transaction: transaction);
        }

        public string AlteraRegistroScaCadFabricante(ScaCadFabricanteModel registro, ScaCadFabricanteBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            registro.DtaInativacao = VerificaDataInativacao(registro);

            // This client check runs only on update. Creation checks the manufacturer code for
            // duplicates instead.
            if (!ChecaSeClienteFornecedor(registro))
                throw new BeltaroException("Realizar ajuste diretamente na tela de cadastro de cliente. Atualmente não atende a regra de ser cliente, pessoa jurídica e marcado como fabricante", null, BeltaroCodigoErro.RecursoConflitante);

            return modulo.AlteraRegistroScaCadFabricante(registro, identificadorRegistro, transaction: transaction);
        }

        public string ExcluiRegistroScaCadFabricante(int CodFabricante, System.Data.IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaCadFabricante(CodFabricante, transaction: transaction);
        }
        
        public SelRegistro SelRegistroScaCadFabricante(ScaCadFabricanteService filtro)
        {
            // Numeric key taken from "Cod Fabricante", with '.' between fields. This grid and the
            // CNPJ variant below differ only in their command text and the extra CNPJ column.
            SelRegistro cnpSelRegistroScaCadFabricante = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cod Fabricante",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = modulo.SelRegistroScaCadFabricante(),
                Colunas = new string[] { "Cod Fabricante", "Nome", "Situação" },
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            cnpSelRegistroScaCadFabricante.execute();
            return cnpSelRegistroScaCadFabricante;
        }
        public SelRegistro SelRegistroScaCadFabricanteCnpjNome(ScaCadFabricanteService filtro)
        {
            SelRegistro cnpSelRegistroScaCadFabricanteCnpjNome = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cod Fabricante",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = modulo.SelRegistroScaCadFabricanteCnpjNome(),
                Colunas = new string[] { "Cod Fabricante", "Nome", "CNPJ", "Situação" },
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            cnpSelRegistroScaCadFabricanteCnpjNome.execute();
            return cnpSelRegistroScaCadFabricanteCnpjNome;
        }
        
        #region Regras da Data de Inativação

        private DateTime? VerificaDataInativacao(ScaCadFabricanteModel registro)
        {
            // Status 'I' keeps the date that was sent, or uses the current time when none was
            // sent. Any other status clears the date. For example, 'I' with no date gives now, 'I'
            // with a given date keeps that date, and 'A' with a given date gives null.
            return registro.Situacao == 'I' ? registro.DtaInativacao ?? DateTime.Now : (DateTime?)null;
        }

        #endregion

        #region Regra Validação ClienteFornecedor

        /// <summary>
        /// Busca o cliente do fabricante e verifica se é
        /// pessoa jurídica, cliente e não inativo.
        /// Fabricante inativo dispensa a verificação.
        /// </summary>
        private bool ChecaSeClienteFornecedor(ScaCadFabricanteModel registro)
        {
            // A manufacturer being saved as inactive skips the client lookup, so inactive records
            // can be saved even when the client no longer fits the rules.
            if (registro.Situacao == 'I')
                return true;

            var cli = modulo.BuscaClienteFabricante(registro.CodFabricante);
            // All three must hold: legal person 'J', client flag 'C', and not inactive 'N'. Any
            // other value in any of them fails.
            return cli.FisJur == 'J' && cli.CliFor == 'C' && cli.CliForInativo == 'N';
        }

        #endregion

        public void ValidaCodigoCadFabricante(int codFabricante)
        {
            // Any result above zero means the code already exists, and creation is refused.
            int registro = modulo.PesquisaCodFabricante(codFabricante);
            if (registro > 0)
                throw new BeltaroException("Código de fabricante já cadastrado, verificar código", null, BeltaroCodigoErro.RecursoConflitante);
        }


        public void VerificarFabricante(int codFabricante)
        {
            var identificador = new ScaCadFabricanteBaseModel()
            {
                CodFabricante = codFabricante
            };

            var fabricante = this.ObterRegistroScaCadFabricante(identificador);

            // Throws only when the stored manufacturer is inactive. An active one returns without
            // any effect.
            if (fabricante.Situacao == 'I')
                throw new BeltaroException("Fabricante está inativo. Favor verificar o código.", null, BeltaroCodigoErro.RecursoConflitante);
        }

        #endregion
    }
}
