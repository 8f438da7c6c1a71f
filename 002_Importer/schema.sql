-- The Importer's database: one row per imported JIRA issue.
CREATE TABLE IF NOT EXISTS jira_issue
(
    issue_key varchar(255) PRIMARY KEY,
    summary   text,
    handler   varchar(255) NOT NULL
);
