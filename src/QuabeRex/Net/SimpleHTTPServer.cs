/*
 * Serves a directory tree over HTTP with HttpListener. Start registers a wildcard prefix on the
 * port and posts a fixed number of asynchronous accepts. Each completed accept runs OnHttpRequest
 * on a callback thread, which maps the URL path into the document root and then lists a directory
 * as an HTML page, streams a file with a MIME type from the extension table, or answers 404. A
 * multipart POST to a directory first goes through HandleMultipartFormData, which saves uploaded
 * files there before the listing is sent. Stop closes the listener, and callbacks see this through
 * the shared _httpListener field.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;

namespace QuabeRex.Net
{
	public class SimpleHTTPServer
	{
		/// <summary>
		/// Non-null exactly while running; OnHttpRequest reads it once into a local, so a
		/// concurrent Stop does not change it partway through a request.
		/// </summary>
		HttpListener		_httpListener;

		string				_docRoot;
		int					_httpPort = 8888;
		/// <summary>
		/// Number of accepts kept outstanding; each slot is re-armed only after its request
		/// finishes, so at most this many requests are handled at once.
		/// </summary>
		int					_reqHandlerNum = 1;
		/// <summary>
		/// Keys carry the leading dot and are lowercase; file serving lowercases the requested
		/// extension, so only lowercase keys ever match.
		/// </summary>
		Dictionary<string, string>	_mime;
		/// <summary>
		/// Only the 404 entry is read, to build the plain-text body "404 Not Found".
		/// </summary>
		Dictionary<int, string>		_status;

		public SimpleHTTPServer (string docRoot, int httpPort = 8888, int reqHandlerNum = 1)
		{
			_mime = new Dictionary<string, string>
			{
				{ ".html", "text/html" },
				{ ".htm", "text/html" },
				{ ".shtm", "text/html" },
				{ ".shtml", "text/html" },
				{ ".css", "text/css" },
				{ ".js", "application/x-javascript" },
				{ ".ico", "image/x-icon" },
				{ ".gif", "image/gif" },
				{ ".jpg", "image/jpeg" },
				{ ".jpeg", "image/jpeg" },
				{ ".png", "image/png" },
				{ ".svg", "image/svg+xml" },
				{ ".txt", "text/plain" },
				
				{ ".torrent", "application/x-bittorrent" },
				{ ".wav", "audio/x-wav" },
				{ ".mp3", "audio/x-mp3" },
				{ ".mid", "audio/mid" },
				{ ".m3u", "audio/x-mpegurl" },
				{ ".ogg", "application/ogg" },
				{ ".ram", "audio/x-pn-realaudio" },
				
				{ ".xml", "text/xml" },
				{ ".json", "application/json" },
				{ ".xslt", "application/xml" },
				{ ".xsl", "application/xml" },
				{ ".ra", "audio/x-pn-realaudio" },
				{ ".doc", "application/msword" },
				{ ".bin", "application/octet-stream" },
				{ ".exe", "application/octet-stream" },
				{ ".apk", "application/octet-stream" },
				{ ".ipa", "application/octet-stream" },
				{ ".zip", "application/x-zip-compressed" },
				{ ".xls", "application/excel" },
				{ ".tgz", "application/x-tar-gz" },
				{ ".tar", "application/x-tar" },
				{ ".gz", "application/x-gunzip" },
				{ ".arj", "application/x-arj-compressed" },
				{ ".rar", "application/x-rar-compressed" },
				{ ".rtf", "application/rtf" },
				{ ".pdf", "application/pdf" },
				{ ".swf", "application/x-shockwave-flash" },
				{ ".mpg", "video/mpeg" },
				{ ".webm", "video/webm" },
				{ ".mpeg", "video/mpeg" },
				{ ".mov", "video/quicktime" },
				{ ".mp4", "video/mp4" },
				{ ".m4v", "video/x-m4v" },
				{ ".asf", "video/x-ms-asf" },
				{ ".avi", "video/x-msvideo" },
				{ ".bmp", "image/bmp" },
				{ ".ttf", "application/x-font-ttf" }
			};
			
			_status = new Dictionary<int, string>
			{
				{ 200, "OK" },
				{ 404, "Not Found" },
				{ 500, "Internal Server Error" },
			};

			_docRoot = docRoot;
			_httpPort = httpPort;
			_reqHandlerNum = reqHandlerNum;
		}

		public bool IsRunning
		{
			get { return _httpListener != null; }
		}

		public bool Start ()
		{
			// Returns false without creating a listener, so IsRunning is unchanged.
			if (!HttpListener.IsSupported) {
				return false;
			}

			// Listen on all network interfaces.
			string[] prefixes = new string[1] { string.Format("http://+:{0}/", _httpPort) };
			
			_httpListener = new HttpListener();
			foreach (string s in prefixes) {
				_httpListener.Prefixes.Add(s);
			}
			
			_httpListener.Start();
			
			// The loop index is passed as AsyncState and handed back unchanged on every re-arm, so
			// it only tags the accept slot.
			for (int i = 0; i < _reqHandlerNum; ++i) {
				_httpListener.BeginGetContext(OnHttpRequest, i);
			}

			return true;
		}

		public void Stop ()
		{
			if (IsRunning) {
				// Any callback that runs after this finds the field null and returns without
				// re-arming.
				_httpListener.Close();
				_httpListener = null;
			}
		}

		public void SetMimeType (string ext, string type)
		{
			// Overwrites any existing mapping; ext needs the leading dot and must be lowercase to
			// be matched when serving.
			_mime[ext] = type;
		}
		
		public void SetMimeTypeEqualTo (string ext, string toExt)
		{
			// Copies toExt's type at call time, so later changes to toExt are not followed; an
			// unknown toExt stores null.
			_mime[ext] = GetMimeType(toExt);
		}

		public string GetMimeType (string ext)
		{
			string type = null;
			if (_mime.TryGetValue(ext, out type)) {
				return type;
			}
			return null;
		}
		
		void OnHttpRequest (IAsyncResult result)
		{
			HttpListener listener = _httpListener;
			if (listener == null) {
				return;
			}
			
			HttpListenerContext context;
			try {
				// If ending the accept fails, another accept is still posted for this slot so the
				// number of outstanding accepts is kept; a failure of that call, such as on a
				// closed listener, is ignored.
				context = listener.EndGetContext(result);
			} catch (Exception) {
				try {
					listener.BeginGetContext(OnHttpRequest, result.AsyncState);
				} catch (Exception) {
				}
				return;
			}
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			Stream request_stream = request.InputStream;
			Stream response_stream = response.OutputStream;
			
			try {
			// AbsolutePath is still percent-encoded and starts with '/'. After unescaping, that
			// slash is dropped so Path.Combine appends the rest under the root, e.g.
			// "/docs/a%20b.txt" becomes root plus "docs/a b.txt".
			string request_file = request.Url.AbsolutePath;
			request_file = System.Uri.UnescapeDataString(request_file);
			request_file = Path.Combine(_docRoot, request_file.Substring(1));
			// Every serving branch requires this, so a path that resolves outside the root falls
			// through to 404. That covers ".." segments and a rooted remainder, which Path.Combine
			// returns as is.
			bool insideDocRoot = IsInsideDocRoot(request_file);
			
			string userLang = null;
			// Takes the first Accept-Language entry and keeps the part before the first dash, e.g.
			// "en-US" becomes "en"; this only picks the upload button label.
			if (request.UserLanguages != null && request.UserLanguages.Length > 0) {
				userLang = request.UserLanguages[0];
			}
			if (!string.IsNullOrEmpty(userLang)) {
				int dashIdx = userLang.IndexOf('-');
				if (dashIdx != -1) {
					userLang = userLang.Substring(0, dashIdx);
				}
			} else {
				userLang = "zh";	// Default use Chinese.
			}
			
			if (insideDocRoot && Directory.Exists(request_file)) {
				// Only a POST whose Content-Type starts exactly with this prefix is parsed as an
				// upload, and the rest of the header is taken verbatim as the boundary. The
				// listing is built afterwards, so it shows the new file.
				if (request.HttpMethod == "POST" && request.ContentType != null && request.ContentType.StartsWith("multipart/form-data; boundary=", StringComparison.Ordinal)) {
					string boundary = request.ContentType.Substring("multipart/form-data; boundary=".Length);
					HandleMultipartFormData(request_stream, boundary, request.ContentEncoding, request_file);
				}
				
				response.StatusCode = 200;
				response.ContentType = _mime[".html"];
				
				ListDirectory(request_file, response_stream, userLang);
			} else if (insideDocRoot && File.Exists(request_file)) { 
				response.StatusCode = 200;
				string ext = Path.GetExtension(request_file);
				string type = null;
				// An extension that is missing or unmapped after lowercasing is served as
				// application/octet-stream.
				if (string.IsNullOrEmpty(ext) || !_mime.TryGetValue(ext.ToLower(), out type)) {
					type = _mime[".bin"];
				}
				response.ContentType = type;
				// Set before WriteFile writes any body bytes.
				response.ContentLength64 = new FileInfo(request_file).Length;
				
				WriteFile(request_file, response_stream);
			} else {
				// Anything that is not an existing directory or file inside the root gets a
				// plain-text 404.
				int code = 404;
				string message = code + " " + _status[code];
				response.StatusCode = code;
				response.ContentType = _mime[".txt"];
				
				StreamWriter writer = new StreamWriter(response_stream);
				writer.Write(message);
				writer.Close();
			}
			} catch (Exception) {
				// Any failure during handling aborts the connection; the slot is still re-armed
				// below.
				response.Abort();
			}
			
			try {
				listener.BeginGetContext(OnHttpRequest, result.AsyncState);
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Resolves both paths with Path.GetFullPath and accepts the root itself or anything below
		/// it. Comparing against root plus a separator keeps a sibling such as "/srv/www2" from
		/// matching "/srv/www". An empty root means the current directory, and a path GetFullPath
		/// throws on counts as outside. The comparison is ordinal, so a difference only in case
		/// counts as outside.
		/// </summary>
		bool IsInsideDocRoot (string path)
		{
			try {
				char[] separators = new char[2] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
				string root = Path.GetFullPath(string.IsNullOrEmpty(_docRoot) ? "." : _docRoot).TrimEnd(separators);
				string full = Path.GetFullPath(path);
				if (full.TrimEnd(separators) == root) {
					return true;
				}
				return full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Streams the body through a 4096-byte buffer as a line-based state machine. It finds a
		/// boundary line, reads part headers until an empty line while picking up filename="...",
		/// then copies lines into the file until the next boundary or the closing one. buffer_index
		/// is the start of the current line, buffered the scan position and readed the end of valid
		/// bytes. Lines end at '\n', and a preceding '\r' is left out of their length.
		/// </summary>
		void HandleMultipartFormData (Stream inStream, string boundary, Encoding encoding, string uploadDir)
		{
			string contentBoundary = "--" + boundary;
			string endingContentBoundary = contentBoundary + "--";
			int contentBoundaryBytes = encoding.GetBytes(contentBoundary).Length;
			int endingContentBoundaryBytes = encoding.GetBytes(endingContentBoundary).Length;
			
			byte[] data = new byte[4096];
			int readed = 0;
			int buffered = 0;
			int buffer_index = 0;
			
			const int kStateFindContentBoundary = 0;
			const int kStateFindContentBody = 1;
			const int kStateFindContentDataEnd = 2;
			int state = kStateFindContentBoundary;
			
			bool bufferIsPartialBoundary = false;
			
			string filename = null;
			FileStream file = null;
			int trimCarriageReturned = 0;
			// Each read appends after the bytes already kept, so readed becomes the end of all
			// valid data, not the count just read.
			while ((readed = inStream.Read(data, buffered, data.Length - buffered)) > 0) {
				readed += buffered;
				while (buffered < readed) {
					if (state == kStateFindContentBoundary) {
						for (; buffered < readed && data[buffered] != '\n'; ++buffered) {
						}
						
						// Not found '\n'
						if (buffered == readed) {
							// Not enough buffer, need to read more data to process.
							if (readed == data.Length) {
								// There is some data that can be shifted into begining of buffer.
								if (buffer_index > 0) {
									// Moves the unfinished line to the front so the next read can
									// complete it; buffered still points just past the moved
									// bytes.
									buffered -= buffer_index;
									Buffer.BlockCopy(data, buffer_index, data, 0, buffered);
									buffer_index = 0;
								}
								// Even the buffer is not enough, we can't shift the buffered data.
								else {
									// Buffer overflow...
									buffer_index = buffered = 0;
									// A line longer than the buffer is dropped. The flag makes its
									// remaining tail count as ordinary text rather than a boundary
									// or header when its '\n' arrives.
									bufferIsPartialBoundary = true;
								}
							}
							break;
						}
						
						// Found '\n', the content boundary is find.
						if (!bufferIsPartialBoundary) {
							int length = buffered - 1;
							// Length without terminator, e.g. "--abc\r\n" at 0 has '\n' at 6 and
							// '\r' at 5, giving 5. The buffer_index check keeps an empty line from
							// looking back into the previous one.
							length = ((length >= buffer_index && data[length] == '\r') ? length : buffered) - buffer_index;
							if (length == contentBoundaryBytes) {
								string line = encoding.GetString(data, buffer_index, length);
								if (line == contentBoundary) {
									// Find the content boundary marker, try to find the content disposition...
									state = kStateFindContentBody;
								}
							}
						} else {
							bufferIsPartialBoundary = false;
						}
						
						// Steps past the '\n'. When the buffer is used up, both indices reset to 0
						// so the next read fills it from the start.
						buffer_index = buffered = buffered + 1;
						if (buffered >= readed) {
							buffer_index = buffered = 0;
							break;
						}
					}
					
					if (state == kStateFindContentBody) {
						for (; buffered < readed && data[buffered] != '\n'; ++buffered) {
						}
						
						// Not found '\n'
						if (buffered == readed) {
							// Not enough buffer, need to read more data to process.
							if (readed == data.Length) {
								// There is some data that can be shifted into begining of buffer.
								if (buffer_index > 0) {
									buffered -= buffer_index;
									Buffer.BlockCopy(data, buffer_index, data, 0, buffered);
									buffer_index = 0;
								}
								// Even the buffer is not enough, we can't shift the buffered data.
								else {
									// Buffer overflow...
									buffer_index = buffered = 0;
									bufferIsPartialBoundary = true;
								}
							}
							break;
						}
						
						// Found '\n'
						if (!bufferIsPartialBoundary) {
							int length = buffered - 1;
							length = ((length >= buffer_index && data[length] == '\r') ? length : buffered) - buffer_index;
							
							// Non-empty lines are part headers. Only the first filename found in a
							// part is kept, cut from the last filename=" on that line and
							// percent-decoded.
							if (length > 0) {
								if (filename == null) {
									string line = encoding.GetString(data, buffer_index, length);
									int fileNameIdx = line.LastIndexOf("filename=\"");
									if (fileNameIdx != -1) {
										fileNameIdx += "filename=\"".Length;
										int fileNameEndIdx = line.IndexOf('\"', fileNameIdx);
										if (fileNameEndIdx != -1) {
											filename = line.Substring(fileNameIdx, fileNameEndIdx - fileNameIdx);
											filename = System.Uri.UnescapeDataString(filename);
										}
									}
								}
							} else {
								// An empty line ends the headers. Parts with a filename go on to
								// data copying; others, such as plain form fields, go back to
								// boundary search, so their values are skipped.
								state = string.IsNullOrEmpty(filename) ? kStateFindContentBoundary : kStateFindContentDataEnd;
							}
						} else {
							bufferIsPartialBoundary = false;
						}

						buffer_index = buffered = buffered + 1;
						if (buffered >= readed) {
							buffer_index = buffered = 0;
							break;
						}
					}
					
					if (state == kStateFindContentDataEnd) {
						if (file == null) {
							// Path.GetFileName keeps only the last component of the client's
							// filename, so the file is created or overwritten directly in
							// uploadDir.
							file = File.Open(Path.Combine(uploadDir, Path.GetFileName(filename)), FileMode.Create);
						}

						for (; buffered < readed && data[buffered] != '\n'; ++buffered) {
						}
						
						// Not found '\n'
						if (buffered == readed) {
							// Not enough buffer, need to read more data to process.
							if (readed == data.Length) {
								// There is some data that can be shifted into begining of buffer.
								if (buffer_index > 0) {
									buffered -= buffer_index;
									Buffer.BlockCopy(data, buffer_index, data, 0, buffered);
									buffer_index = 0;
								}
								// Even the buffer is not enough, we can't shift the buffered data.
								else {
									// Buffer overflow...
									if (trimCarriageReturned > 1) {
										file.WriteByte((byte)'\r');
									}
									if (trimCarriageReturned > 0) {
										file.WriteByte((byte)'\n');
									}
									file.Write(data, 0, data.Length);
									buffer_index = buffered = trimCarriageReturned = 0;
									bufferIsPartialBoundary = true;
								}
							}
							break;
						}
						
						// Found '\n'
						{
							int length = buffered - 1;
							// trimCarriageReturned holds back the previous line's terminator: 1
							// for "\n", 2 for "\r\n". It is written only once the next line proves
							// to be data, because the break before a boundary belongs to the
							// delimiter, not the file.
							bool carriageReturned = length >= buffer_index && data[length] == '\r';
							length = (carriageReturned ? length : buffered) - buffer_index;
							
							if (!bufferIsPartialBoundary) {
								if (length == contentBoundaryBytes || length == endingContentBoundaryBytes) {
									string line = encoding.GetString(data, buffer_index, length);
									if (line == contentBoundary || line == endingContentBoundary) {
										state = kStateFindContentBody;
									}
								}
							} else {
								bufferIsPartialBoundary = false;
							}
							
							if (state != kStateFindContentBody) {
								// Write delayed carriage return
								if (trimCarriageReturned > 0) {
									// If the held-back terminator bytes still sit just before this
									// line, the start moves back over them so one Write covers
									// both, e.g. buffer_index 10 with 2 writes from 8. Otherwise
									// they were shifted away and are written byte by byte.
									if (buffer_index - trimCarriageReturned >= 0) {
										buffer_index -= trimCarriageReturned;
									} else {
										if (trimCarriageReturned > 1) {
											file.WriteByte((byte)'\r');
										}
										file.WriteByte((byte)'\n');
										trimCarriageReturned = 0;
									}
								}
								file.Write(data, buffer_index, length + trimCarriageReturned);
								// This line's own terminator is now held back in turn.
								trimCarriageReturned = carriageReturned ? 2 : 1;
							} else {
								// A boundary finishes the upload, dropping the held-back
								// terminator; clearing filename lets the next part's headers be
								// parsed afresh.
								file.Close();
								file = null;
								filename = null;
								trimCarriageReturned = 0;
							}
						}

						buffer_index = buffered = buffered + 1;
						if (buffered >= readed) {
							buffer_index = buffered = 0;
							break;
						}
					}
				} // while (buffered < readed)
			} // while ((readed = inStream.Read...
		}
		
		/// <summary>
		/// Copies in 4096-byte chunks, then closes the output stream, which completes the response.
		/// </summary>
		void WriteFile (string file, Stream outStream)
		{
			FileStream file_stream = File.OpenRead(file);
			byte[] buffer = new byte[4096];
			int len = 0;
			while ((len = file_stream.Read(buffer, 0, buffer.Length)) > 0) {
				outStream.Write(buffer, 0, len);
			}
			file_stream.Close();
			outStream.Close();
		}

		void ListDirectory (string dir, Stream outStream, string userLang)
		{
			// Builds the whole page in memory and writes it at once. It holds a breadcrumb of
			// cumulative links and an upload form posting back here. Subdirectories and then files
			// follow, each list sorted by full path, with shading alternating across both.
			char[] pathSeparators = new char[2] { '/', '\\' };
			StringBuilder sb = new StringBuilder();
			sb.Append("<!DOCTYPE html>\n");
			sb.Append("<html lang=\"zh\">\n");
			sb.Append("<head>\n");
			sb.Append("<meta charset=\"utf-8\" />\n");
			sb.Append("<title>SimpleHTTPServer</title>\n");
			sb.Append("<style>\n");
			sb.Append("body { font-family: 'Courier New', Courier, monospace; }\n");
			sb.Append("h2 { font-size: 20px; }\n");
			sb.Append("li { font-size: 16px; }\n");
			sb.Append("li span { position: absolute; right: 10px; }\n");
			sb.Append("</style>\n");
			sb.Append("</head>\n");
			sb.Append("<body>\n");
			sb.Append("<h2>");
			sb.Append("<a href=\"/\">[HOME]/</a>");
			// Assumes dir begins with _docRoot exactly as given to the constructor. The remainder
			// is split on either separator and empty segments are skipped, e.g. "/a/b" yields
			// links "/a/" and "/a/b/".
			string relativeUrl = dir.Substring(_docRoot.Length);
			string[] paths = relativeUrl.Split(pathSeparators);
			relativeUrl = "/";
			for (int i = 0; i < paths.Length; ++i) {
				if (paths[i].Length == 0) {
					continue;
				}
				relativeUrl += paths[i] + "/";
				sb.Append("<a href=\"");
				sb.Append(WebUtility.HtmlEncode(relativeUrl));
				sb.Append("\">");
				sb.Append(WebUtility.HtmlEncode(paths[i]));
				sb.Append("/</a>");
			}
			sb.Append("</h2>\n");
			sb.Append("<br />\n");
			
			sb.Append("<form id=\"upload-form\" action=\"");
			// After the loop this is the current directory's URL with a trailing slash, so uploads
			// POST back to the page shown.
			sb.Append(WebUtility.HtmlEncode(relativeUrl));
			sb.Append("\" method=\"post\" enctype=\"multipart/form-data\" >\n");
			sb.Append("<input type=\"file\" id=\"file\" name=\"file\" />\n");
			sb.Append("<input type=\"submit\" value=\"");
			sb.Append(userLang == "zh" ? "上传" : "Upload");
			sb.Append("\" />\n");
			sb.Append("</form>\n");
			
			sb.Append("<hr />\n");
			sb.Append("<ul>\n");
			string[] directories = Directory.GetDirectories(dir);
			Array.Sort(directories);
			for (int i = 0; i < directories.Length; ++i) {
				// Takes the last path component; if the path ends in a separator, the search
				// restarts before it and that separator is cut off.
				int idx = directories[i].LastIndexOfAny(pathSeparators) + 1;
				string name = null;
				if (idx != directories[i].Length) {
					name = directories[i].Substring(idx);
				} else {
					idx = directories[i].LastIndexOfAny(pathSeparators, directories[i].Length - 2) + 1;
					name = directories[i].Substring(idx, directories[i].Length - 1 - idx);
				}

				if (i % 2 == 0) {
					sb.Append("<li style=\"background: #eeeeee;\">");
				} else {
					sb.Append("<li>");
				}
				sb.Append("<a href=\"");
				sb.Append(WebUtility.HtmlEncode(name));
				sb.Append("/\">");
				sb.Append(WebUtility.HtmlEncode(name));
				sb.Append("/</a>");
				sb.Append("<span>");
				sb.Append(Directory.GetLastWriteTime(directories[i]).ToString("yyyy-MM-dd HH:mm:ss"));
				sb.Append("</span>");
				sb.Append("</li>\n");
			}
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files);
			for (int i = 0; i < files.Length; ++i) {
				FileInfo info = new FileInfo(files[i]);
				// Continues the stripe count after the directories so shading keeps alternating.
				if ((directories.Length + i) % 2 == 0) {
					sb.Append("<li style=\"background: #eeeeee;\">");
				} else {
					sb.Append("<li>");
				}
				sb.Append("<a href=\"");
				sb.Append(WebUtility.HtmlEncode(info.Name));
				sb.Append("\">");
				sb.Append(WebUtility.HtmlEncode(info.Name));
				sb.Append("</a>");
				sb.Append("<span>");
				sb.Append(GetBytesReadable(info.Length));
				sb.Append(" &nbsp;&nbsp; ");
				sb.Append(info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
				sb.Append("</span>");
				sb.Append("</li>\n");
			}
			sb.Append("</ul>\n");
			sb.Append("</body>\n");
			sb.Append("</html>\n");
			
			StreamWriter writer = new StreamWriter(outStream);
			writer.Write(sb.ToString());
			writer.Close();
		}

		/// <summary>
		/// Picks the largest binary unit the size reaches and shifts it so that one final division
		/// by 1024 gives the value in that unit. For example, 1536 stays 1536 for KB and becomes
		/// "1.5 KB", while 3145728 shifts right by 10 to 3072 for MB and becomes "3 MB". Up to
		/// three decimals are kept.
		/// </summary>
		string GetBytesReadable (long i)
		{
			// Get absolute value
			long absolute_i = (i < 0 ? -i : i);
			// Determine the suffix and readable value
			string suffix;
			double readable;
			if (absolute_i >= 0x1000000000000000) // Exabyte
			{
				suffix = "EB";
				readable = (i >> 50);
			}
			else if (absolute_i >= 0x4000000000000) // Petabyte
			{
				suffix = "PB";
				readable = (i >> 40);
			}
			else if (absolute_i >= 0x10000000000) // Terabyte
			{
				suffix = "TB";
				readable = (i >> 30);
			}
			else if (absolute_i >= 0x40000000) // Gigabyte
			{
				suffix = "GB";
				readable = (i >> 20);
			}
			else if (absolute_i >= 0x100000) // Megabyte
			{
				suffix = "MB";
				readable = (i >> 10);
			}
			else if (absolute_i >= 0x400) // Kilobyte
			{
				suffix = "KB";
				readable = i;
			}
			else
			{
				// The suffix uses an HTML non-breaking space because the result goes straight into
				// the listing markup.
				return i + "&nbsp; B"; // Byte
			}
			// Divide by 1024 to get fractional value
			readable = (readable / 1024);
			// Return formatted number with suffix
			return readable.ToString("0.### ") + suffix;
		}
	}
}
