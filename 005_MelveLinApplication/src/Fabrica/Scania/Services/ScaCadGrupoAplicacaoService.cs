/*
 * Maintains application-group records through ScaCadGrupoAplicacaoModulo, with no transaction
 * parameters. Records can be read by identifier model or by code, and a code can be turned into
 * its id. Both create and update go through the same duplicate-code check, which throws a
 * RecursoConflitante error before anything is written.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Classe campo ScaCadGrupoAplicacaoService.
    /// Data: 21/03/2017.
    /// Mapa: CANDG_1155. 
    /// Criação classe.
    /// </summary>
    public class ScaCadGrupoAplicacaoService
    {
        /// <summary>
        /// Created with the service, and every operation here delegates to it.
        /// </summary>
        private readonly ScaCadGrupoAplicacaoModulo bdModulo = new ScaCadGrupoAplicacaoModulo();

        #region Métodos Gerados Manualmente
        public List<ScaCadGrupoAplicacaoModel> ObterListaScaCadGrupoAplicacao()
        {
            return bdModulo.ObterListaScaCadGrupoAplicacao();
        }

        public ScaCadGrupoAplicacaoModel ObterRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaCadGrupoAplicacao(identificadorRegistro);
        }
        
        public ScaCadGrupoAplicacaoModel ObterRegistroScaCadGrupoAplicacao(string codigo)
        {
            return bdModulo.ObterRegistroScaCadGrupoAplicacao(codigo);
        }

        public string CriaRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoModel registro)
        {
            ValidaCodigoGrupoAplicacao(registro.CodGrupoAplicacao);
            return bdModulo.CriaRegistroScaCadGrupoAplicacao(registro);
        }
        
        public string AlteraRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoModel registro, ScaCadGrupoAplicacaoBaseModel identificadorRegistro)
        {
            // Update passes the record's own IdGrupoAplicacao, taken from registro rather than
            // identificadorRegistro. Creation relies on the default value of 0.
            ValidaCodigoGrupoAplicacao(registro.CodGrupoAplicacao, registro.IdGrupoAplicacao);
            return bdModulo.AlteraRegistroScaCadGrupoAplicacao(registro, identificadorRegistro);
        }

        public int ObterIdGrupoAplicacao(string codGrupoAplicacao)
        {
            return bdModulo.ObterIdGrupoAplicacao(codGrupoAplicacao);
        }
        #endregion
        #region Métodos Gerados Manualmente
        /// <summary>
        ///  Processo para verificar se registro já existe
        /// Mapa: CNPJ DMS - SCANIA - CADASTRO DE GRUPO DE APLICAÇÃO.
        /// </summary>
        private void ValidaCodigoGrupoAplicacao(string codGrupoAplicacao, int idGrupoAplicacao = 0)
        {
            // The module decides whether the code is a duplicate for the given id. A true result
            // throws, and false lets the write continue.
            if (bdModulo.VerificaTemDuplicidadeCodGrupoAplicacao(codGrupoAplicacao, idGrupoAplicacao))
                throw new BeltaroException("Código de Grupo Aplicação já cadastrado, verificar código", null, BeltaroCodigoErro.RecursoConflitante);
        }
        #endregion
    }
}
