using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Updates;
using System.Collections.Generic;

namespace MelveLin.Geral
{
    // The database update (AtualizarBase) runs the script lists of every release it knows. Only the
    // lists of releases 5.15 and 5.19 (ScriptsAtualizacaoGUID515/519) ship with this source; the
    // lists below (the old-process scripts, releases 5.11 to 5.14 and 5.16 to 5.18, and the critical
    // release scripts) do not. They are declared here, named as AtualizarBase calls them, with no
    // scripts: a database must already hold the changes of those releases. A list that ships later
    // goes in its own file and replaces its declaration here.

    public static partial class ScriptsAtualizacao
    {
        /// <summary>
        /// Scripts of the old process (no GUID): none ship with this source.
        /// </summary>
        public static List<ScriptsModel> GetLista() => new List<ScriptsModel>();
    }

    /// <summary>Scripts of release 5.11: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID511
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>Scripts of release 5.12: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID512
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>Scripts of release 5.13: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID513
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>Scripts of release 5.14: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID514
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>Scripts of release 5.16: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID516
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>Scripts of release 5.17: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID517
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>Scripts of release 5.18: not in this source.</summary>
    public static class ScriptsAtualizacaoGUID518
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }

    /// <summary>
    /// Critical scripts of the current release (run by AtualizarGUID(true) when the version table
    /// asks for them): not in this source.
    /// </summary>
    public static class ScriptsRelease
    {
        public static List<ScriptsGUIDModel> GetLista() => new List<ScriptsGUIDModel>();
    }
}
