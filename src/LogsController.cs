/*
 * Captures the application's log messages and shows them in a scrolling panel, optionally writing
 * them to a file. Messages can arrive on any thread through handleLog and are queued under a lock.
 * Update drains that queue on the main thread, filtering each message by type, coloring each line,
 * and adding it to the visible lines, the copyable text and the file buffer. The controller is its
 * own IScrollableElements source, and its toggle and slider settings persist in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LogsController : MonoBehaviour, IScrollableElements
{
	public CanvasPanelController LogsPanelController;
	public ScrollRect ScrollView;
	public GameObject LogEntry;
	public TMP_Text NotificationTextField;
	public Toggle ToggleLogToFile;
	public Toggle ToggleLogInfo;
	public Toggle ToggleLogWarn;
	public Toggle ToggleLogError;
	public Toggle ToggleLogException;
	public Toggle ToggleAutoScroll;
	public Slider LogRecycleSlider;
	public TMP_Text LogRecycleCounter;

	[HideInInspector]
	public IScrollableElements ScrollableElements;

	public LogsData LogsData;

	/// <summary>
	/// Seconds before the notification text is cleared.
	/// </summary>
	readonly float NOTIFICATION_TIMEOUT = 2f;

	readonly int ELEMENT_HEIGHT = 20;

	Canvas canvasComponent;

	float lastNotificationTime;

	private int logLineCounter;

	string logFileName;

	private ElementsChanged elementsChanged;

	private float fontSize;

	private int currentMaxLogLength;

	/// <summary>
	/// Formatted entries waiting to be appended to the log file; they are written in batches.
	/// </summary>
	private Queue<string> fileBuffer;

	class LogData
	{
		public string Message;
		public string StackTrace;
		public LogType LogType;
		public DateTime Timestamp;
	}

	private Queue<LogData> logsQueue;
	/// <summary>
	/// One entry per displayed line, already wrapped in color tags; this is what the scroll view
	/// lists.
	/// </summary>
	private Queue<string> visibleLogs;

	/// <summary>
	/// True while Start restores saved settings, so change handlers fired by setting the toggles do
	/// not save the values back.
	/// </summary>
	bool starting = false;

	protected void Awake()
	{
		logsQueue = new Queue<LogData>();
		fileBuffer = new Queue<string>();
		visibleLogs = new Queue<string>();
		LogsData.LogText.Clear();
		ScrollableElements = this;
		elementsChanged = new ElementsChanged();
		// Subscribing in Awake catches messages logged during startup; Unity may call this handler
		// from any thread.
		Application.logMessageReceivedThreaded += handleLog;
	}

	protected void Start()
	{
		fontSize = LogEntry.GetComponent<TMP_Text>().fontSize;
		UiEvents.Instance.OnLogsActivated.AddListener(Show);
		canvasComponent = GetComponent<Canvas>();
		LogsPanelController.MoveAway();
		// The file is named by the local start time to the second and stored under
		// persistentDataPath.
		logFileName = Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
		starting = true;
		if (PlayerPrefs.HasKey("DEBUG_LOG_AUTO_SCROLL"))
		{
			// Saved values are strings from bool.ToString, so only "True" turns a toggle on.
			ToggleAutoScroll.isOn = PlayerPrefs.GetString("DEBUG_LOG_AUTO_SCROLL") == "True" ? true : false;
		}
		if (PlayerPrefs.HasKey("DEBUG_LOG_TO_FILE"))
		{
			ToggleLogToFile.isOn = PlayerPrefs.GetString("DEBUG_LOG_TO_FILE") == "True" ? true : false;
		}
		if (PlayerPrefs.HasKey("DEBUG_LOG_INFO"))
		{
			ToggleLogInfo.isOn = PlayerPrefs.GetString("DEBUG_LOG_INFO") == "True" ? true : false;
		}
		if (PlayerPrefs.HasKey("DEBUG_LOG_WARN"))
		{
			ToggleLogWarn.isOn = PlayerPrefs.GetString("DEBUG_LOG_WARN") == "True" ? true : false;
		}
		if (PlayerPrefs.HasKey("DEBUG_LOG_ERROR"))
		{
			ToggleLogError.isOn = PlayerPrefs.GetString("DEBUG_LOG_ERROR") == "True" ? true : false;
		}
		if (PlayerPrefs.HasKey("DEBUG_LOG_EXCEPTION"))
		{
			ToggleLogException.isOn = PlayerPrefs.GetString("DEBUG_LOG_EXCEPTION") == "True" ? true : false;
		}
		if (PlayerPrefs.HasKey("DEBUG_LOG_RECYCLE_COUNT"))
		{
			int count = PlayerPrefs.GetInt("DEBUG_LOG_RECYCLE_COUNT");
			LogRecycleSlider.value = count;
			LogRecycleCounter.text = count.ToString();
		}
		else
		{
			// Default recycle count when none is saved.
			LogRecycleSlider.value = 1000;
			LogRecycleCounter.text = "1000";
		}
		starting = false;
	}

	protected void OnDestroy()
	{
		Application.logMessageReceivedThreaded -= handleLog;
		// Writes pending entries before clearing, if file logging is on.
		flushFileBuffer();
		Clear();
	}

	protected void Update()
	{
		if (logsQueue.Count > 0)
		{
			while (logsQueue.Count > 0)
			{
				LogData logData;
				// The lock is taken for each item, so the logging thread can add entries while
				// this loop runs.
				lock (logsQueue)
				{
					logData = logsQueue.Dequeue();
				}
				if (logData != null)
				{
					doHandleLog(logData);
				}
			}
			onElementsChanged();
			// The file is appended only when more than 20 entries are waiting; smaller batches
			// wait for a later frame or for OnDestroy.
			if (fileBuffer.Count > 20)
			{
				flushFileBuffer();
			}
		}
	}

	#region interface IScrollableElements

	public ElementsChanged ElementsChanged
	{
		get
		{
			return elementsChanged;
		}
	}

	public int GetElementHeight()
	{
		return ELEMENT_HEIGHT;
	}

	public GameObject GetElementPrefab(object element)
	{
		return LogEntry;
	}

	public IEnumerable<object> GetElements()
	{
		// Returns the live queue, so the view sees lines added later.
		return visibleLogs;
	}

	public void Setup(object element, GameObject gameObject)
	{
		gameObject.GetComponent<TMP_Text>().text = (string)element;
	}

	#endregion IScrollableElements

	public void DebugOptionsChanged()
	{
		// Ignored while Start restores saved values.
		if (starting)
		{
			return;
		}
		PlayerPrefs.SetString("DEBUG_LOG_AUTO_SCROLL", ToggleAutoScroll.isOn.ToString());
		PlayerPrefs.SetString("DEBUG_LOG_TO_FILE", ToggleLogToFile.isOn.ToString());
		PlayerPrefs.SetString("DEBUG_LOG_INFO", ToggleLogInfo.isOn.ToString());
		PlayerPrefs.SetString("DEBUG_LOG_WARN", ToggleLogWarn.isOn.ToString());
		PlayerPrefs.SetString("DEBUG_LOG_ERROR", ToggleLogError.isOn.ToString());
		PlayerPrefs.SetString("DEBUG_LOG_EXCEPTION", ToggleLogException.isOn.ToString());
		PlayerPrefs.Save();
	}

	public void CounterSliderChanged()
	{
		if (starting)
		{
			return;
		}
		LogRecycleCounter.text = LogRecycleSlider.value.ToString();
		PlayerPrefs.SetInt("DEBUG_LOG_RECYCLE_COUNT", (int)LogRecycleSlider.value);
		PlayerPrefs.Save();
	}

	public void ScrollToTop()
	{
		ScrollView.verticalNormalizedPosition = 1;
	}

	public void ScrollToBottom()
	{
		ScrollView.verticalNormalizedPosition = 0;
	}

	public void Hide()
	{
		LogsPanelController.MoveAway();
	}

	public void Show()
	{
		LogsPanelController.Show();
		canvasComponent.gameObject.SetActive(true);
	}

	public void Copy()
	{
		GUIUtility.systemCopyBuffer = LogsData.LogText.ToString();
		lastNotificationTime = Time.time;
		Invoke("resetNotificationText", NOTIFICATION_TIMEOUT);
		NotificationTextField.text = "Logs copied";
	}

	public void OpenLogsLocation()
	{
		// Only the file path is copied to the clipboard.
		GUIUtility.systemCopyBuffer = logFileName;
		Invoke("resetNotificationText", NOTIFICATION_TIMEOUT);
		NotificationTextField.text = "Path to logs copied";
	}

	public void Clear()
	{
		visibleLogs.Clear();
		LogsData.LogText.Clear();
		logLineCounter = 0;
		// The width is reset before the view is refreshed, so listeners read the empty list's width.
		currentMaxLogLength = 0;
		onElementsChanged();
	}

	public float GetElementMaxWidth()
	{
		// Estimates width from character count at 0.46 times the font size per character, so 100
		// characters at size 20 give 920; the count includes the color tags.
		return currentMaxLogLength * 0.46f * fontSize;
	}

	private void onElementsChanged()
	{
		ElementsChanged.Invoke();
		if (ToggleAutoScroll.isOn)
		{
			// A normalized position of 0 is the bottom of the scroll view.
			ScrollView.verticalNormalizedPosition = 0;
		}
	}

	private void handleLog(string message, string stackTrace, LogType type)
	{
		if(logsQueue != null)
		{
			var logData = new LogData
			{
				Message = message,
				StackTrace = stackTrace,
				LogType = type,
				Timestamp = DateTime.Now
			};
			// Locked because this can run off the main thread while Update dequeues.
			lock (logsQueue)
			{
				logsQueue.Enqueue(logData);
			}
		}
	}

	private void doHandleLog(LogData logData)
	{
		bool showLog = false;
		string color = "";
		// Types not listed here, such as Assert, are never shown.
		switch (logData.LogType)
		{
			case LogType.Log:
				color = "<#129A25>";
				if (ToggleLogInfo.isOn)
					showLog = true;
				break;
			case LogType.Warning:
				color = "<#e8ec67>";
				if (ToggleLogWarn.isOn)
					showLog = true;
				break;
			case LogType.Error:
				color = "<#DB331A>";
				if (ToggleLogError.isOn)
					showLog = true;
				break;
			case LogType.Exception:
				color = "<#D64D38>";
				if (ToggleLogException.isOn)
					showLog = true;
				break;
		}
		if (showLog)
		{
			var logString = formatLog(logData);
			if (ToggleLogToFile.isOn)
			{
				fileBuffer.Enqueue(logString);
			}
			LogsData.LogText.Append(logString);
			// Each non-empty line becomes its own row in the type's color, so a stack trace spans
			// several rows.
			string[] lines = logString.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var line in lines)
			{
				var formattedLine = formatTMPText(line, color);
				visibleLogs.Enqueue(formattedLine);
				currentMaxLogLength = Mathf.Max(currentMaxLogLength, formattedLine.Length);
			}
			// Counts messages, not lines; when the count reaches the slider value, everything
			// shown is cleared, including the message just added.
			logLineCounter++;
			if (logLineCounter >= LogRecycleSlider.value)
			{
				Clear();
			}
		}
	}

	private string formatLog(LogData logData)
	{
		var sb = new StringBuilder();
		//timestamp
		sb.Append(logData.Timestamp.ToString("yyyy-MM-dd HH:mm:ss"));
		sb.Append(": ");
		//message
		sb.Append(logData.Message);
		sb.Append("\n");
		//stacktrace - only for errors and exceptions
		if (logData.LogType == LogType.Exception || logData.LogType == LogType.Error)
		{
			if (!string.IsNullOrEmpty(logData.StackTrace))
			{
				// Leading and trailing newlines are removed, each remaining stack line is indented
				// by four spaces under the message, and the part ends with a newline, as the
				// message does.
				sb.Append("    " + logData.StackTrace.Trim('\n').Replace("\n", "\n    ") + "\n");
			}
		}
		return sb.ToString();
	}

	private string formatTMPText(string line, string color)
	{
		if (string.IsNullOrEmpty(color))
		{
			return line;
		}
		// Wraps the line in a TextMesh Pro color tag, for example <#DB331A>text</color>.
		return string.Join(string.Empty, color, line, "</color>");
	}

	private void flushFileBuffer()
	{
		// With file logging off, the buffer is left untouched.
		if (ToggleLogToFile.isOn)
		{
			// Opened in append mode, so every flush adds to the same file.
			using (var file = new StreamWriter(logFileName, true))
			{
				while (fileBuffer.Count > 0)
				{
					file.Write(fileBuffer.Dequeue());
				}
			}
		}
	}

	private void resetNotificationText()
	{
		NotificationTextField.text = "";
	}
}
