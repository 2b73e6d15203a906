// Stand-in for the app's backend server: files (api/FileUpload/*, api/UserFile/*, FileDownload/*, the public link).
// An upload is a slot (CreateUploadFileRequest), a PUT of the raw bytes to the server's own URL, then
// ProcessUploadedFile, which reads the text: .txt files and typed text as UTF-8, .pdf with PdfPig, .docx with the
// Open XML SDK; a URL upload carries the URL as its bytes (fetched when its check runs; one typed without a scheme is
// http://). An image has no text reader here; other document formats (.doc, .rtf, .odt, …: no served package reads
// them) and a file its package cannot read are refused (ValidationError/OtherError). A text longer than MaxTextLength
// characters is refused (ValidationError/SizeLimitError). Pages are Settings.DocumentSplitSymbolsCount characters
// each. The lists show the files whose check was started. The report, the original and the converted text are
// served here as files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace Cynelin.Server
{
    /// <summary>
    /// Keeps each file as a StoredFile in the shared server state and moves it through its states.
    /// A new slot starts as Unknown, and the PUT fills its bytes only while it is still Unknown.
    /// ProcessUploadedFile then reads its text, prices it in credits and marks it PreUploaded. The
    /// lists leave out both of these states until the check moves the file on. Page selection, page
    /// counts and word counts all work on the same stored text, and every download or public link
    /// resolves through Serve by the file's id.
    /// </summary>
    public static class FileEndpoints
    {
        /// <summary>The longest text (in characters) one file may hold.</summary>
        public const int MaxTextLength = 100000;

        public static void Map(Api api)
        {
            var s = api.S;
            api.Post<CreateUploadFileRequest>("/api/FileUpload/CreateUploadFileRequest", true, (c, u, r) =>
            {
                if (r == null) return Results.BadRequest();
                var file = new StoredFile
                {
                    Id = Guid.NewGuid(), OwnerId = u.Id, Name = DecodeName(r.FileName), Extension = r.Extension, MimeType = r.MimeType,
                    Type = r.FileType, UploadDate = DateTime.UtcNow, BaseUrl = Api.BaseUrl(c)
                };
                s.Files.Add(file);
                return new CreateFileUploadResponse { UploadUrl = $"{file.BaseUrl}/upload/{file.Id}", FileId = file.Id };
            });

            api.App.MapPut("/upload/{id:guid}", async (HttpContext c, Guid id) =>
            {
                var bytes = await UserEndpoints.ReadAll(c);
                lock (s.Gate)
                {
                    var file = s.Files.FirstOrDefault(f => f.Id == id && f.Status == FileStatus.Unknown);
                    if (file == null) return Results.NotFound();
                    file.Bytes = bytes;
                    return Results.Ok();
                }
            });

            api.Post<ProcesseUploadedFileRequest>("/api/FileUpload/ProcessUploadedFile", true, (c, u, r) =>
            {
                var f = r == null ? null : s.File(u, r.FileId);
                if (f == null) return new FileUploadResponse(FileUploadResponseStatus.Unauthorized) { Message = "No such file" };
                if (f.Bytes == null) return Invalid(FileValidationResponseStatus.OtherError, "Nothing was uploaded");
                int credits = 1;
                switch (f.Type)
                {
                    case FileType.Url:
                        f.Url = Encoding.UTF8.GetString(f.Bytes).Trim();
                        if (!f.Url.Contains("://")) f.Url = "http://" + f.Url;
                        if (!Uri.TryCreate(f.Url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                            return Invalid(FileValidationResponseStatus.OtherError, "Not a web address: " + f.Url);
                        break;
                    case FileType.Document:
                        string text;
                        try { text = TextOf(f); }
                        catch (Exception e) { return Invalid(FileValidationResponseStatus.OtherError, $"The {f.Extension} file could not be read: {e.Message}"); }
                        if (text == null) return Invalid(FileValidationResponseStatus.OtherError, $"There is no text reader for {f.Extension} files here");
                        if (text.Length > MaxTextLength)
                        {
                            var tooLong = Invalid(FileValidationResponseStatus.SizeLimitError, $"The text is longer than {MaxTextLength} characters");
                            tooLong.FileLength = text.Length;
                            tooLong.AllowedLength = MaxTextLength;
                            return tooLong;
                        }
                        f.Text = text;
                        credits = Credits.ForWords(Jobs.CountWords(text, false));
                        break;
                }
                if (f.Status == FileStatus.Unknown) f.Status = FileStatus.PreUploaded;
                return new FileUploadResponse(FileUploadResponseStatus.Success)
                {
                    UserFile = new UserFileUploadedDTO
                    {
                        Id = f.Id, Name = f.Name, Type = f.Type, Extension = f.Extension, UploadDate = f.UploadDate, Url = f.Url,
                        WordsCount = Jobs.CountWords(f.Text, false), CharsCount = f.Text?.Length ?? 0, PagesCount = Pages(f),
                        FileSize = f.Bytes.Length, CreditsWillBeUsed = credits
                    }
                };
            });

            api.Post<RecalculateCreditsForPagesRequest>("/api/FileUpload/RecalculateCreditsForPages", true, (c, u, r) =>
            {
                var f = r == null ? null : s.File(u, r.FileId);
                if (f == null) return Results.NotFound();
                string selected = SelectPages(f.Text ?? "", r.PageNumbers);
                return new RecalculateCreditsForPagesResponse
                {
                    FileId = f.Id, CreditsCount = selected.Length == 0 ? 0 : Credits.ForWords(Jobs.CountWords(selected, r.IgnoreTextInQuotes))
                };
            });

            api.Get("/api/UserFile/GetFiles", true, (c, u, b) =>
                new GetFilesResponse { Files = Listed(s, u).Select(f => Fill(new UserFileDTOLite(), f)).ToList(), Status = GetFilesStatus.Success });

            api.Get("/api/UserFile/GetStatuses", true, (c, u, b) => new GetFileStatusesResponse
            {
                Files = Listed(s, u).Select(f => new UserFileStatusDTO { Id = f.Id, Status = f.Status }).ToList(), Status = GetFilesStatus.Success
            });

            api.Get("/api/UserFile/GetFile", true, (c, u, b) =>
            {
                var f = s.File(u, Api.QueryGuid(c, "fileId"));
                if (f == null) return new GetFileResponse { Status = GetFileResponseStatus.NotFound };
                if (bool.TryParse(Api.Query(c, "markRead"), out bool markRead) && markRead) f.IsUnread = false;
                return new GetFileResponse { Status = GetFileResponseStatus.Success, File = Details(f) };
            });

            api.Post<DeleteFileRequest>("/api/UserFile/DeleteFile", true, (c, u, r) =>
            {
                var f = r == null ? null : s.File(u, r.FileId);
                if (f == null) return new DeleteFileResponse { Status = DeleteFileStatus.Error };
                s.Files.Remove(f);
                return new DeleteFileResponse { Status = DeleteFileStatus.Success };
            });

            api.Get("/FileDownload/GetDownloadFileInfo", true, (c, u, b) =>
            {
                var f = s.File(u, Api.QueryGuid(c, "fileId"));
                if (f == null || f.Bytes == null) return Results.NotFound();
                if (Api.Query(c, "downloadType") == nameof(DownloadType.Converted))
                    return f.Text == null ? Results.NotFound()
                        : new FileDownloadResponse(Path.GetFileNameWithoutExtension(f.Name) + ".txt", "text/plain", $"{Api.BaseUrl(c)}/download/{f.Id}/converted");
                return new FileDownloadResponse(OriginalName(f), OriginalMimeType(f), $"{Api.BaseUrl(c)}/download/{f.Id}/original");
            });

            api.Get("/FileDownload/GetDownloadResults", true, (c, u, b) =>
            {
                var f = s.File(u, Api.QueryGuid(c, "fileId"));
                if (f == null) return Results.NotFound();
                return new FileDownloadResponse(Path.GetFileNameWithoutExtension(f.Name) + "-report.txt", "text/plain", $"{Api.BaseUrl(c)}/download/{f.Id}/report");
            });

            api.Get("/api/Configuration/GetUserFilePublicLink", true, (c, u, b) =>
            {
                var f = s.File(u, Api.QueryGuid(c, "fileId"));
                return f == null ? Results.NotFound() : $"{Api.BaseUrl(c)}/public/{f.Id}";
            });

            // The URLs handed out above: the report (public link and download), the original and the converted text.
            api.App.MapGet("/public/{id:guid}", (Guid id) => Serve(s, id, "report"));
            api.App.MapGet("/download/{id:guid}/{kind}", (Guid id, string kind) => Serve(s, id, kind));
        }

        private static IResult Serve(ServerState s, Guid id, string kind)
        {
            lock (s.Gate)
            {
                var f = s.Files.FirstOrDefault(x => x.Id == id);
                if (f == null || f.Bytes == null) return Results.NotFound();
                switch (kind)
                {
                    case "report": return Results.Text(Report(f), "text/plain; charset=utf-8");
                    case "original": return Results.File(f.Bytes, OriginalMimeType(f), OriginalName(f));
                    case "converted": return f.Text == null ? Results.NotFound() : Results.Text(f.Text, "text/plain; charset=utf-8");
                    default: return Results.NotFound();
                }
            }
        }

        /// <summary>The check's report as plain text: the file, its percent, the sources and each passage.</summary>
        public static string Report(StoredFile f)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Plagiarism report").AppendLine($"File: {f.Name}").AppendLine($"Uploaded: {f.UploadDate:yyyy-MM-dd HH:mm} UTC");
            if (f.Url != null) sb.AppendLine($"Address: {f.Url}");
            sb.AppendLine($"Status: {f.Status}");
            if (f.Error != null) sb.AppendLine($"Error: {f.Error}");
            if (f.Result == null) return sb.ToString();
            sb.AppendLine($"Plagiarism: {f.PlagiarismPercent}%").AppendLine($"Words checked: {Jobs.CountWords(f.CheckedText, f.Request?.IgnoreTextInQuotes == true)}")
              .AppendLine($"Credits used: {f.CreditsUsed}").AppendLine().AppendLine("Sources:");
            foreach (var source in f.Result.UrlInfos) sb.AppendLine($"  {source.Percentage}%  {source.Url}");
            if (f.Result.UrlInfos.Count == 0) sb.AppendLine("  none");
            sb.AppendLine().AppendLine("Passages:");
            foreach (var item in f.Result.Items)
                sb.AppendLine(item.IsUnique ? $"  [unique] {item.OriginalText}"
                    : $"  [found]  {item.OriginalText}  <- {string.Join(", ", item.UrlInfos.Select(x => x.Url))}");
            return sb.ToString();
        }

        private static FileUploadResponse Invalid(FileValidationResponseStatus status, string message) =>
            new FileUploadResponse(FileUploadResponseStatus.ValidationError) { ValidationStatus = status, Message = message };

        /// <summary>The app sends the name as Base64 of its UTF-8 bytes.</summary>
        private static string DecodeName(string name)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(name ?? "")); }
            catch (FormatException) { return name; }
        }

        /// <summary>A document's text: .txt as UTF-8, .pdf page by page, .docx paragraph by paragraph; null for other formats.</summary>
        private static string TextOf(StoredFile f)
        {
            string extension = (f.Extension ?? Path.GetExtension(f.Name) ?? "").Trim().TrimStart('.').ToLowerInvariant();
            if (extension == "txt" || (extension == "" && (f.MimeType == null || f.MimeType.StartsWith("text/plain"))))
                return new StreamReader(new MemoryStream(f.Bytes), Encoding.UTF8, true).ReadToEnd();
            if (extension == "pdf")
                using (var pdf = PdfDocument.Open(f.Bytes))
                    return string.Join("\n", pdf.GetPages().Select(p => ContentOrderTextExtractor.GetText(p)));
            if (extension == "docx")
                using (var word = WordprocessingDocument.Open(new MemoryStream(f.Bytes), false))
                    return string.Join("\n", word.MainDocumentPart.Document.Body.Descendants<Paragraph>().Select(p => p.InnerText));
            return null;
        }

        private static string OriginalName(StoredFile f) =>
            Path.HasExtension(f.Name) || string.IsNullOrEmpty(f.Extension) ? f.Name : f.Name + "." + f.Extension.TrimStart('.');

        private static string OriginalMimeType(StoredFile f) =>
            string.IsNullOrEmpty(f.MimeType) ? MimeTypeMap.GetMimeTypeFromFileName(OriginalName(f)) : f.MimeType;

        public static int? Pages(StoredFile f) => f.Type == FileType.Document && f.Text != null ? PageCount(f.Text) : (int?)null;

        public static int PageCount(string text) => (int)Math.Ceiling(text.Length / Settings.DocumentSplitSymbolsCount);

        /// <summary>The text of the chosen pages (1-based, in order; pages past the end are left out); none chosen → all.</summary>
        public static string SelectPages(string text, IList<int> pages)
        {
            if (pages == null || pages.Count == 0) return text;
            int size = (int)Settings.DocumentSplitSymbolsCount, count = PageCount(text);
            var chosen = pages.Where(p => p >= 1 && p <= count).Distinct().OrderBy(p => p).ToList();
            var sb = new StringBuilder();
            for (int i = 0; i < chosen.Count; i++)
            {
                if (i > 0 && chosen[i] != chosen[i - 1] + 1) sb.Append('\n');
                int start = (chosen[i] - 1) * size;
                sb.Append(text, start, Math.Min(size, text.Length - start));
            }
            return sb.ToString();
        }

        /// <summary>The files the lists show: those whose check was started, newest first.</summary>
        private static IEnumerable<StoredFile> Listed(ServerState s, Account u) =>
            s.Files.Where(f => f.OwnerId == u.Id && f.Status != FileStatus.Unknown && f.Status != FileStatus.PreUploaded)
                   .OrderByDescending(f => f.UploadDate);

        private static T Fill<T>(T dto, StoredFile f) where T : UserFileDTOLite
        {
            dto.Id = f.Id;
            dto.Name = f.Name;
            dto.Type = f.Type;
            dto.Extension = f.Extension;
            dto.UploadDate = f.UploadDate;
            dto.PlagiarismPercent = f.PlagiarismPercent;
            dto.Status = f.Status;
            dto.IsUnread = f.IsUnread;
            return dto;
        }

        private static UserFileDTO Details(StoredFile f)
        {
            var dto = Fill(new UserFileDTO(), f);
            dto.FileTextContent = f.CheckedText ?? f.Text;
            dto.PlagiarismResultsObject = f.Result;
            dto.PlagiarismResults = f.Result == null ? null : JsonConvert.SerializeObject(f.Result);
            dto.WordsCount = Jobs.CountWords(dto.FileTextContent, f.Request?.IgnoreTextInQuotes == true);
            dto.CharsCount = dto.FileTextContent?.Length ?? 0;
            dto.PagesCount = Pages(f);
            dto.FileSize = f.Bytes?.Length ?? 0;
            dto.CreditsUsed = f.CreditsUsed;
            dto.Url = f.Url;
            int count = f.Text == null ? 0 : PageCount(f.Text);
            dto.SelectedPages = f.Request?.PageNumbers?.Where(p => p >= 1 && p <= count).Distinct().OrderBy(p => p).ToList();
            return dto;
        }
    }
}
