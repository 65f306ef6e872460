/*
 * Holds request and result shapes for generating an inventory registration.
 * VisualizarGeraInventarioRequest carries Empresa, Revenda and three optional flags.
 * ProcurarGeraCadastroInventarioRequest inherits them and adds range bounds, classification flags,
 * selected groups and option flags. RetornaSQlInsertConsultaGeraCadastroResult returns three SQL
 * strings, and PecaCadastroInventarioModel describes one item with validated limits.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// This class has no members, so an instance carries no data.
    /// </summary>
    public class GeraCadastroInventarioModel
    {

    }

    public class VisualizarGeraInventarioRequest
    {

        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public char? IndustrializadosImportacao { get; set; }
        public char? IndustrializadosEncomenda { get; set; }
        public char? IndustrializadosMontagem { get; set; }
    }


    /// <summary>
    /// Each range filter is a nullable Inicial and Final pair, so either bound can be omitted as
    /// null. The single-character flags are nullable too, and the Selecionados fields are plain
    /// strings.
    /// </summary>
    public class ProcurarGeraCadastroInventarioRequest : VisualizarGeraInventarioRequest
    {
        public char? AleatoriaItens { get; set; }
        public int? Quantidade { get; set; }
        public string ZonaInicial { get; set; }
        public string ZonaFinal { get; set; }
        public string PrateleiraInicial { get; set; }
        public string PrateleiraFinal { get; set; }
        public int? RuaInicial { get; set; }
        public int? RuaFinal { get; set; }
        public int? NumeroInicial { get; set; }
        public int? NumeroFinal { get; set; }
        public int? EstanteInicial { get; set; }
        public int? EstanteFinal { get; set; }
        public char? ClassificacaoA { get; set; }
        public char? ClassificacaoB { get; set; }
        public char? ClassificacaoC { get; set; }
        public char? ClassificacaoD { get; set; }
        public char? ClassificacaoN { get; set; }
        public char? Classificacao1 { get; set; }
        public char? Classificacao2 { get; set; }
        public char? Classificacao3 { get; set; }
        public string GrupoSelecionados { get; set; }
        public string CategoriaSelecionados { get; set; }
        public string SubCategoriaSelecionados { get; set; }
        public int? DiasMov { get; set; }
        public char? ConsideraNegociacao { get; set; }
        public char? ConsideraOrcamento { get; set; }
        public char? ConsideraAlocada { get; set; }
        public char? GerarQuantidadeContabil { get; set; }
        public char? ExcluirItensExistentes { get; set; }
        public char? ApenasPreSelInventario { get; set; }
        public char? GerarApenasDisponivel { get; set; }
        public string PerguntaGeracaoTodosItens { get; set; }
        public string PerguntaGeracaoRemoveraTodosItens { get; set; }
    }

    /// <summary>
    /// SqlConsulta, SqlLinhaInsert1 and SqlLinhaInsert2 are plain strings with no length limit or
    /// validation.
    /// </summary>
    public class RetornaSQlInsertConsultaGeraCadastroResult
    {
        public string SqlConsulta { get; set; }
        public string SqlLinhaInsert1 { get; set; }
        public string SqlLinhaInsert2 { get; set; }
    }

    public class PecaCadastroInventarioModel
    {
        /// <summary>
        /// Range bounds count digits: 999999 allows six, so an Empresa of 1000000 fails with the
        /// message shown.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        /// <summary>
        /// Because Required rejects empty strings as well as null, an empty or null Marca fails,
        /// and "ABCDE" fails on length.
        /// </summary>
        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Grupo { get; set; }
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int OrdemTransacao { get; set; }
        /// <summary>
        /// Disponivel and CustoMedio are nullable decimals and may be absent. QtdBoutique below is
        /// a double marked Required, which never rejects it because a double cannot be null.
        /// </summary>
        public decimal? Disponivel { get; set; }
        public decimal? CustoMedio { get; set; }
        [Required]
        public double QtdBoutique { get; set; }
    }
}
