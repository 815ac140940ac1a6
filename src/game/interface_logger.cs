/*
 * Declares a log sink for errors, warnings, exceptions and typed records, with robLog returning a
 * LinkedList of CRecord.
 */
using System;
using System.Collections.Generic;

/// @ingroup class_core_console
public interface ILogger
{
	void release ();

	void addError (object obj);

	void addWarning (object obj);

	void addDebugle (object obj);

	void addException (Exception e);

	void addRecord (E_RECORD record, object obj);

	LinkedList<CRecord> robLog ();
}
