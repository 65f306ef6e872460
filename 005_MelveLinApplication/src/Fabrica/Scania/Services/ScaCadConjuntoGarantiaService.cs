/*
 * Maintains guarantee-set records on top of ScaCadConjuntoGarantiaModulo. It also uses
 * ScaCadFabricanteService to reject manufacturers that are inactive. Create and update both check,
 * in order, that the code and manufacturer pair is unique and then that the manufacturer is
 * active, before writing. Update also stamps the inactivation date when a record moves from active
 * to inactive. A lookup grid and an inactive-record check serve other callers.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Classe campo ScaCadConjuntoGarantiaService.
    /// Data: 28/03/2017.
    /// Mapa: CANDG_1142. 
    /// Criação classe.
    /// </summary>
    public class ScaCadConjuntoGarantiaService : BaseModulo
    {
        #region Atributos

        /// <summary>
        /// Assigned only in the IMelveLinDbContext constructor. Because the parameterless
        /// constructor chains to it, this field is set on both paths.
        /// </summary>
        private readonly ScaCadConjuntoGarantiaModulo bdModulo;

        /// <summary>
        /// This property and MultiplaEscolha are read from the filter instance passed to
        /// SelRegistroScaCadConjuntoGarantia, not from the service that runs it.
        /// </summary>
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }

        #endregion
        #region Construtores

        /// <summary>
        /// Passes null as the context, so construction always goes through the constructor that
        /// builds bdModulo.
        /// </summary>
        public ScaCadConjuntoGarantiaService() : this(null)
        {
        }

        #endregion
        
        public List<ScaCadConjuntoGarantiaListaModel> ObterListaScaCadConjuntoGarantia(System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCadConjuntoGarantia(transaction: transaction);
        }
        
        public ScaCadConjuntoGarantiaModel ObterRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCadConjuntoGarantia(identificadorRegistro, transaction: transaction);
        }

        public int ObterIdConjuntoGarantia(string CodCgarantia, System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdConjuntoGarantia(CodCgarantia, transaction: transaction);
        }
        public string CriaRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaModel registro, System.Data.IDbTransaction transaction = null)
        {
            // New records always start active with no inactivation date, whatever the caller sent.
            // Both values are set before validation and insert.
            registro.Situacao = 'A';
            registro.DtaInativacao = null;
            // Uniqueness is checked before the manufacturer's status, so a duplicate pair is
            // reported even when the manufacturer is also inactive.
            ValidaCodigoConjuntoGarantia(registro.CodCgarantia, registro.CodFabricante);
            scaCadFabricanteModulo.VerificarFabricante(registro.CodFabricante);
            return bdModulo.CriaRegistroScaCadConjuntoGarantia(registro, transaction: transaction);
        }
        
        public string AlteraRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaEstruturaUpdateModel registro)
        {
            // dados and registro.NovosDadosRegistro are the same object, so the date set below is
            // also seen through dados.
            ScaCadConjuntoGarantiaModel dados = registro.NovosDadosRegistro;
            ScaCadConjuntoGarantiaModel registroDataBase = ObterRegistroScaCadConjuntoGarantia(new ScaCadConjuntoGarantiaBaseModel()
            {
                IdCgarantia = registro.IdentificadorRegistro.IdCgarantia
            });
            // The date is stamped only on the change from 'A' to 'I'. Saving 'I' over a record
            // already stored as 'I' keeps the incoming date. Saving 'A' over 'I' leaves the
            // incoming date as sent.
            if (registro.NovosDadosRegistro.Situacao == 'I' && registroDataBase.Situacao == 'A')
            {
                registro.NovosDadosRegistro.DtaInativacao = DateTime.Now;
            }
            // The record's own id is passed, so keeping its current code and manufacturer does not
            // count as a conflict.
            ValidaCodigoConjuntoGarantia(dados.CodCgarantia, dados.CodFabricante, dados.IdCgarantia);
            scaCadFabricanteModulo.VerificarFabricante(dados.CodFabricante);
            // The whole structure, both identifier and new data, goes to the module with a null
            // transaction, because this method accepts no transaction.
            return bdModulo.AlteraRegistroScaCadConjuntoGarantia(registro, null);
        }
        
        public SelRegistro SelRegistroScaCadConjuntoGarantia(ScaCadConjuntoGarantiaService filtro)
        {
            // Lookup grid whose key column is the numeric Id. Multi-select and preselection are
            // read from the filter instance.
            var cnpSelRegistroScaCadConjuntoGarantia = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Id",
                fCampoDescricao = "Descrição Garantia",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = bdModulo.SelRegistroScaCadConjuntoGarantia(),
                Colunas = new string[] { "Id", "Código", "Descrição Garantia", "Fabricante", "Status" },
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados,
                LarguraColunas = new int[] { 60, 90 , 300, 350, 90 },
                
            };
            // This grid uses ';' between fields. The manufacturer lookups in
            // ScaCadFabricanteService use '.' instead, so parsers of the selection must not be
            // shared blindly.
            cnpSelRegistroScaCadConjuntoGarantia.execute();
            return cnpSelRegistroScaCadConjuntoGarantia;
        }

        #region métodos manualmente criador
        private readonly ScaCadFabricanteModulo scaCadFabricanteBDModulo = new ScaCadFabricanteModulo();
        /// <summary>
        /// Despite its name, this field holds a ScaCadFabricanteService. Its VerificarFabricante is
        /// what create and update call to reject an inactive manufacturer.
        /// </summary>
        private readonly ScaCadFabricanteService scaCadFabricanteModulo = new ScaCadFabricanteService();

        public ScaCadConjuntoGarantiaService(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // The module receives the same context that was handed to the base class.
            bdModulo = new ScaCadConjuntoGarantiaModulo(dbContext);
        }
        /// <summary>
        ///  Processo para verificar se registro já existe
        /// Mapa: CNPJ DMS - SCANIA - CADASTRO DE CONJUNTO DE GARANTIA.
        /// </summary>
        private void ValidaCodigoConjuntoGarantia(string codConjuntoGarantia, int codFabricante)
        {
            ScaCadConjuntoGarantiaPesquisaCodModel pesquisaCodRequest = new ScaCadConjuntoGarantiaPesquisaCodModel();
            pesquisaCodRequest.CodCgarantia = codConjuntoGarantia;
            pesquisaCodRequest.CodFabricante = codFabricante;

            // Any match on the code and manufacturer pair blocks creation.
            if (bdModulo.PesquisaCodConjuntoGarantia(pesquisaCodRequest) != null)
                throw new BeltaroException("Código de conjunto garantia e fabricante já cadastrado, verificar códigos", null, BeltaroCodigoErro.RecursoConflitante);
        }
        private void ValidaCodigoConjuntoGarantia(string codConjuntoGarantia, int codFabricante, int id)
        {
            ScaCadConjuntoGarantiaPesquisaCodModel pesquisaCodRequest = new ScaCadConjuntoGarantiaPesquisaCodModel();
            pesquisaCodRequest.CodCgarantia = codConjuntoGarantia;
            pesquisaCodRequest.CodFabricante = codFabricante;
            ScaCadConjuntoGarantiaModel validaAlteração = bdModulo.PesquisaCodConjuntoGarantia(pesquisaCodRequest);
            // A match on another record's id throws, while a match on its own id passes. For
            // example, updating record 12 with the pair already stored on record 12 succeeds, but
            // using a pair that belongs to record 7 throws.
            if (validaAlteração!= null && validaAlteração.IdCgarantia != id)
                throw new BeltaroException("Código de conjunto garantia e fabricante já cadastrado, verificar códigos", null, BeltaroCodigoErro.RecursoConflitante);
        }
        /// <summary>
        /// Verifica se o cadastro de conjunto de garantia está inativo
        /// </summary>
        public void VerificaCodigoConjuntoGarantiaInativo(int idConjuntoGarantia, System.Data.IDbTransaction transaction = null)
        {
            var identificadorRegistro = new ScaCadConjuntoGarantiaBaseModel
            {
                IdCgarantia = idConjuntoGarantia
            };
            var consultaCadConjuntoGarantiaInativo = ObterRegistroScaCadConjuntoGarantia(identificadorRegistro, transaction);
            // A record that is not found passes silently. Only a record that is found with
            // Situacao 'I' throws.
            if (consultaCadConjuntoGarantiaInativo != null && consultaCadConjuntoGarantiaInativo.Situacao == 'I')
                throw new BeltaroException("Cadastro de conjunto de garantia está inativo. Favor verificar o código.", null, BeltaroCodigoErro.RecursoConflitante);
        }
        #endregion
    }
}
